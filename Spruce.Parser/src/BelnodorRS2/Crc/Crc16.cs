/*
 * Specializes the generic Crc base for a 16-bit register, widening values to uint for the base's
 * arithmetic and narrowing them back.
 */
namespace Spruce.Parser.BelnodorRS2.Crc
{
    /// <summary>
    /// CRC16 implementation.
    /// </summary>
    internal sealed class Crc16 : Crc<ushort>
    {
        public Crc16(ushort polynomial, ushort initialValue) : base(polynomial, initialValue)
        {
        }

        protected override int Width => sizeof(ushort) * 8;

        protected override uint ToUInt32(ushort value)
        {
            return value;
        }

        protected override ushort FromUInt32(uint value)
        {
            // The cast keeps only the low 16 bits, so bits above the register width are dropped.
            return (ushort)value;
        }
    }
}
