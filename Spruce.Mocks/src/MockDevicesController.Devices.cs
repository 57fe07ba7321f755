/*
 * Looks up a mock device by id; a null or unknown id gives null.
 */
using Spruce.BusinessLayer;
using Spruce.BusinessLayer.Interfaces;

namespace Spruce.Mocks
{
    public partial class MockDevicesController
    {
        public IDevice GetDevice(DeviceId device)
        {
            IDevice dev;
            return device != null && _devices.TryGetValue(device, out dev) ? dev : null;
        }
    }
}
