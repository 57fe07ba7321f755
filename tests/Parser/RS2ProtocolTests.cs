/*
 * Checks the RS2 binary protocol at byte level. It covers the request packets the factory builds
 * and their length and CRC fields, and parses the mock result capture two ways: into device
 * readings through MonitorOutput and into a test's details through the factory. It ends by
 * checking that a serialized NAK packet comes back as an exception carrying its error code.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using BinarySerialization;
using GarvoNix.Tests.Support;
using Spruce.BusinessLayer;
using Spruce.BusinessLayer.Exceptions;
using Spruce.DataLayer;
using Spruce.Mocks;
using Spruce.Parser.BelnodorRS2;
using Spruce.Parser.BelnodorRS2.Crc;
using Spruce.Parser.BelnodorRS2.Mapping;
using Xunit;

namespace GarvoNix.Tests.Parser
{
    /// <summary>
    /// The RS2 binary protocol: request packets, the test result packet (the mock capture) mapped
    /// to readings by ParserProfile, and a negative answer.
    /// </summary>
    public class RS2ProtocolTests
    {
        /// <summary>
        /// The factory holds no state the tests depend on, so one instance serves every test.
        /// </summary>
        private readonly BelnodorRS2ProtocolFactory _factory = new BelnodorRS2ProtocolFactory();

        [Fact]
        public void RequestsCarryTypeLengthAndCrc()
        {
            // 01, payload size, type, version 1, CRC-16/ARC of all before it, little-endian.
            Assert.Equal(new byte[] { 0x01, 0x02, 0x00, 0x10, 0x01, 0xF0, 0x78 }, _factory.GetConnectRequest());

            // The two arguments land as bytes 5 and 6 of the packet, followed by a zero byte.
            var start = _factory.GetStartTestRequest(12, 48);
            Assert.Equal(new byte[] { 0x01, 0x05, 0x00, 0x40, 0x01, 12, 48, 0 }, start.Take(8));
            // Those are eight bytes, so the program's own Crc16 (as the auth request uses it)
            // must agree with the packet's CRC.
            Assert.Equal(TimestampCrcCalculator.Crc(BitConverter.ToUInt64(start, 0)), BitConverter.ToUInt16(start, 8));
            // Pins the calculator to a fixed expected value for the ASCII bytes "12345678" read as
            // a little-endian ulong, so the agreement checked above is not two wrong results
            // matching.
            Assert.Equal(0x3C9D, TimestampCrcCalculator.Crc(BitConverter.ToUInt64(Encoding.ASCII.GetBytes("12345678"), 0)));

            var result = _factory.GetTestResultRequest(7, 1500);
            // 1500 is 0x05DC, written little-endian as 0xDC, 0x05 after the two-byte 7; the size
            // field reads 12.
            Assert.Equal(new byte[] { 0x01, 12, 0, 0x80, 0x01, 7, 0, 0xDC, 0x05 }, result.Take(9));
            // ComPortAsyncReader expects the payload size at offset 1 plus five bytes.
            Assert.Equal(result.Length, BitConverter.ToUInt16(result, 1) + 5);
            Assert.Equal((byte)PacketType.ResetQcRequest, _factory.ResetQcRequest()[3]);
        }

        [Fact]
        public void TestResultPacketParsesToReadingsWithHoursFromOne()
        {
            var bytes = MockUtils.GetResultsMock(DeviceType.RS2);
            // The capture keeps the same framing rule as the requests, so a reader that trusts the
            // size field takes exactly this many bytes.
            Assert.Equal(bytes.Length, BitConverter.ToUInt16(bytes, 1) + 5);

            var r = MonitorOutput.Read(DeviceType.RS2, bytes);

            // The parsed reading reports ALPHA310 even though the capture is read as RS2.
            Assert.Equal(DeviceType.ALPHA310, r.DeviceType);
            Assert.Equal(new[] { "2443", "12-1526374800" }, new[] { r.Serial, r.TestId });
            Assert.Equal(new[] { 1, 2, 3, 4 }, r.HourReadings.Select(h => h.Hour));
            Assert.Equal(new[] { false, true, false, false }, r.HourReadings.Select(h => h.Battery));
            Assert.Equal(new[] { false, false, true, false }, r.HourReadings.Select(h => h.Tamper && h.AC));
            Assert.Equal(new RadonLevel(2.7), r.HourReadings[0].RadonLevel);
            Assert.Equal(new RadonLevel(3.5), r.Avg);
            Assert.Equal(new PressureLevel(101.3, PressureUnit.Kilopascals), r.AverageBarometricPressure);
            Assert.Equal(new PressureLevel(101.3, PressureUnit.Kilopascals), r.HourReadings[1].Pressure);
            var testId = new StringToTestIdConverter().Convert(r.TestId, null, null);
            Assert.Equal(new ulong[] { 12, 1526374800 }, new ulong[] { testId.TestSerial, testId.TestTimestamp });
            // Four hourly readings span exactly four hours from start to end.
            Assert.Equal(TimeSpan.FromHours(4), r.TestEnd - r.TestStart);
        }

        [Fact]
        public void TestResultFillsTheActiveTestsDetails()
        {
            var bytes = MockUtils.GetResultsMock(DeviceType.RS2);
            // Touching MapperSetup runs its static constructor, which configures the static Mapper
            // with ParserProfile before the parse maps anything.
            MapperSetup.EnsureInitialized();

            var details = _factory.ParseTestResult(new MemoryStream(bytes), new TestDetails());

            // 1526374800 Unix seconds is 2018-05-15 09:00 UTC, so the start comes from the
            // timestamp part of the test id.
            Assert.Equal(new DateTimeOffset(2018, 5, 15, 9, 0, 0, TimeSpan.Zero), details.Start);
            Assert.Equal(4, details.TestDuration);
            // The raw capture is kept unchanged alongside the parsed values.
            Assert.Equal(bytes, details.RawResults);
        }

        [Fact]
        public void NakPacketRaisesRS2NakException()
        {
            var nak = new MemoryStream();
            // Serializing through the same BinarySerialization layout the factory reads produces a
            // well-formed NAK frame, header and all.
            new BinarySerializer().Serialize(nak, new Packet<CommandNakResponse>
            {
                Payload = new CommandNakResponse { ErrorCode = ErrorCode.DataLengthMismatch }
            });

            var e = Assert.Throws<RS2NakException>(() => _factory.Parse(nak.ToArray()));
            // The exception exposes the code as a ushort, so the enum is cast before comparing.
            Assert.Equal((ushort)ErrorCode.DataLengthMismatch, e.ErrorCode);
        }
    }
}
