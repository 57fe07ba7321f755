/*
 * Defines the wire frame shared by every RS2 message, and the fixed records carried inside test
 * data. A frame is a start byte of 1, a little-endian payload length, the payload, then a
 * little-endian CRC-16 over those three parts. The payload begins with its PacketType, so a
 * packet's type sits at byte offset 3. Record fields go on the wire strictly in FieldOrder.
 */
using BinarySerialization;

namespace Spruce.Parser.BelnodorRS2
{
    public class Packet<T> where T : Payload
    {
        /// <summary>
        /// All three covered fields share the same CRC settings: initial value 0, polynomial
        /// 0x8005, reflected input and output, and no final XOR. Crc16 itself is outside the sum.
        /// </summary>
        [FieldOrder(0), FieldCrc16(nameof(Crc16), InitialValue = 0x0000, Polynomial = 0x8005, IsDataReflected = true, IsRemainderReflected = true, FinalXor = 0x0000)] public byte Stx { get; set; } = 1;
        [FieldOrder(1), FieldEndianness(Endianness.Little), FieldCrc16(nameof(Crc16), InitialValue = 0x0000, Polynomial = 0x8005, IsDataReflected = true, IsRemainderReflected = true, FinalXor = 0x0000)] public ushort PayloadSize { get; set; }
        /// <summary>
        /// FieldLength binds the payload to PayloadSize. When writing, PayloadSize is filled from
        /// the serialized payload's length; when reading, the payload is limited to that many
        /// bytes.
        /// </summary>
        [FieldOrder(2), FieldEndianness(Endianness.Little), FieldCrc16(nameof(Crc16), InitialValue = 0x0000, Polynomial = 0x8005, IsDataReflected = true, IsRemainderReflected = true, FinalXor = 0x0000), FieldLength(nameof(PayloadSize))]  public T Payload { get; set; }
        [FieldOrder(3), FieldEndianness(Endianness.Little)]  public ushort Crc16 { get; set; }
    }

    /// <summary>
    /// Ten bytes on the wire: a 2-byte serial and then an 8-byte timestamp.
    /// </summary>
    public class TestId
    {
        [FieldOrder(0)] public ushort TestSerial { get; set; }
        [FieldOrder(1)] public ulong TestTimestamp { get; set; }
    }

    /// <summary>
    /// Fixed at 53 bytes: 2+2+8, then a 10-byte TestId, then 2, then 8+8, then six 2-byte values
    /// and a 1-byte delay. The factory reads TestStart and TestEnd as Unix seconds.
    /// </summary>
    public class SummaryRecord
    {
        [FieldOrder(0)] public ushort DeviceSerial { get; set; }
        [FieldOrder(1)] public ushort DeviceModel { get; set; }
        [FieldOrder(2)] public ulong LastCalibrationDate { get; set; }
        [FieldOrder(3)] public TestId TestId { get; set; }
        [FieldOrder(4)] public ushort DeviceQcCount { get; set; }
        [FieldOrder(5)] public ulong TestStart { get; set; }
        [FieldOrder(6)] public ulong TestEnd { get; set; }
        [FieldOrder(7)] public ushort AverageRadon { get; set; }
        [FieldOrder(8)] public ushort MinRadon { get; set; }
        [FieldOrder(9)] public ushort MaxRadon { get; set; }
        [FieldOrder(10)] public ushort AverageTemp { get; set; }
        [FieldOrder(11)] public ushort AverageHumidity { get; set; }
        [FieldOrder(12)] public ushort AveragePressure { get; set; }
        [FieldOrder(13)] public byte Delay { get; set; }
    }

    /// <summary>
    /// Five 2-byte readings followed by an Event; these records repeat to fill the rest of a test
    /// result payload.
    /// </summary>
    public class DataRecord
    {
        [FieldOrder(0)] public ushort RadonConcentration { get; set; }
        [FieldOrder(1)] public ushort TotalAlphaCounts { get; set; }
        [FieldOrder(2)] public ushort Temperature { get; set; }
        [FieldOrder(3)] public ushort Humidity { get; set; }
        [FieldOrder(4)] public ushort Pressure { get; set; }
        [FieldOrder(5)] public Event Event { get; set; }
    }
}
