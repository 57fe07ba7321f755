/*
 * Maps a numeric device model to a DeviceType for AutoMapper, and both 825 and 830 give RS800.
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
                    return DeviceType.RS300;
                case 516:
                    return DeviceType.RS500;
                case 825:
                case 830:
                    return DeviceType.RS800;
                // Any unlisted model, including 0 or a negative value, falls back to RS300 instead
                // of failing.
                default:
                    return DeviceType.RS300;
            }
        }
    }
}
