/*
 * Maps a numeric device model to a DeviceType for AutoMapper: 310 gives ALPHA310, 516 gives ALPHA516,
 * and both 825 and 830 give ALPHA830.
 */
using Spruce.DataLayer;
using AutoMapper;

namespace Spruce.Parser.BelnodorRS2.Mapping
{
    public class DeviceModelToDeviceTypeConverter : ITypeConverter<int, DeviceType>
    {
        public DeviceType Convert(int source, DeviceType destination, ResolutionContext context)
        {
            switch (source)
            {
                case 310:
                    return DeviceType.ALPHA310;
                case 516:
                    return DeviceType.ALPHA516;
                case 825:
                case 830:
                    return DeviceType.ALPHA830;
                // Any unlisted model, including 0 or a negative value, falls back to ALPHA310 instead
                // of failing.
                default:
                    return DeviceType.ALPHA310;
            }
        }
    }
}
