/*
 * Turns a Unix-seconds timestamp into display text for AutoMapper mappings.
 */
using AutoMapper;
using System;

namespace Spruce.Parser.BelnodorRS2.Mapping
{
    public class TimestampToStringConverter : ITypeConverter<ulong, string>
    {
        public string Convert(ulong source, string destination, ResolutionContext context)
        {
            // Gives UTC with minute precision; 0 gives 01/01/1970 12:00 AM under en-US.
            return DateTimeOffset.FromUnixTimeSeconds((long)source).ToString("MM/dd/yyyy hh:mm tt");
        }
    }
}
