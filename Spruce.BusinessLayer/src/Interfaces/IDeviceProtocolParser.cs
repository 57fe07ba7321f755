using Spruce.DataLayer;

namespace Spruce.BusinessLayer.Interfaces
{
    /// <summary>
    /// Reads what a monitor sent into readings.
    /// </summary>
    public interface IDeviceProtocolParser
    {
        DeviceReadings Parse(byte[] data);
    }

    public interface IDeviceProtocolParserFactory
    {
        IDeviceProtocolParser CreateParser(DeviceType type);
    }
}
