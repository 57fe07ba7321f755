/*
 * Builds a TestId by reading the string's UTF-8 bytes as raw binary fields, not by parsing digits.
 */
using System;
using System.Text;
using AutoMapper;

namespace Spruce.Parser.BelnodorRS2.Mapping
{
    public class StringToTestIdConverter : ITypeConverter<string, TestId>
    {
        public TestId Convert(string source, TestId destination, ResolutionContext context)
        {
            // Needs at least 10 bytes: bytes 0–1 hold the serial and bytes 2–9 the timestamp, in
            // machine byte order; shorter input throws.
            var idBytes = Encoding.UTF8.GetBytes(source);
            var testId = new TestId
            {
                TestSerial = BitConverter.ToUInt16(idBytes, 0),
                TestTimestamp = BitConverter.ToUInt64(idBytes, 2)
            };
            return testId;
        }
    }
}
