using GarvoNix.Tests.Support;
using Spruce.BusinessLayer;
using Spruce.DataLayer;
using Spruce.Mocks;
using Spruce.Parser;

namespace GarvoNix.Tests.Parser
{
    /// <summary>
    /// Reads what a monitor sent as TestController does: an RS2-family download with the parser of
    /// the device's type; a printout with the parser of the type resolved from its bytes (an
    /// SN1027's type comes from its id).
    /// </summary>
    internal static class MonitorOutput
    {
        public static DeviceReadings Read(DeviceType idType, byte[] bytes)
        {
            MapperSetup.EnsureInitialized();
            var type = idType.IsRS2() || idType == DeviceType.SN1027
                ? idType
                : new BelnoDorDeviceTypeResolver().Resolve(bytes);
            return new ParserFactory(new MockCommonAppSettings()).CreateParser(type).Parse(bytes);
        }
    }
}
