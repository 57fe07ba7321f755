/*
 * Renders a TestId as serial, hyphen, timestamp text; serial 7 and timestamp 1500 give 7-1500.
 */
using AutoMapper;

namespace Spruce.Parser.BelnodorRS2.Mapping
{
    public class TestIdToStringConverter : ITypeConverter<TestId, string>
    {
        public string Convert(TestId source, string destination, ResolutionContext context)
        {
            return $"{source.TestSerial}-{source.TestTimestamp}";
        }
    }
}
