/*
 * Builds a TestId from the serial, hyphen, timestamp text that TestIdToStringConverter renders;
 * 7-1500 gives serial 7 and timestamp 1500.
 */
using AutoMapper;

namespace Spruce.Parser.BelnodorRS2.Mapping
{
    public class StringToTestIdConverter : ITypeConverter<string, TestId>
    {
        public TestId Convert(string source, TestId destination, ResolutionContext context)
        {
            var idParts = source.Split('-');
            var testId = new TestId
            {
                TestSerial = ushort.Parse(idParts[0]),
                TestTimestamp = ulong.Parse(idParts[1])
            };
            return testId;
        }
    }
}
