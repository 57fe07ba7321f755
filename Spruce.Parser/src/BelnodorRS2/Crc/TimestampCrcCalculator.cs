/*
 * Computes a 16-bit checksum over a timestamp's eight bytes to check timestamps.
 */
using System;

namespace Spruce.Parser.BelnodorRS2.Crc
{
    public static class TimestampCrcCalculator
    {
        public static ushort Crc(ulong timestamp)
        {
            // Input and output are reflected and the final XOR is zero; each call creates a new
            // instance, so no state carries between calls.
            var crc = new Crc16(0x8005, 0)
            {
                FinalXor = 0,
                IsRemainderReflected = true,
                IsDataReflected = true
            };

            var tsBytes = BitConverter.GetBytes(timestamp);
            crc.Compute(tsBytes, 0, tsBytes.Length);

            return crc.ComputeFinal();
        }
    }
}
