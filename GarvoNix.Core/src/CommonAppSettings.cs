using System.Collections.Generic;
using System.Text;
using Spruce.BusinessLayer.Interfaces;
using Spruce.DataLayer;

namespace GarvoNix.Core
{
    /// <summary>
    /// The settings that are the same for every tester; AppSettingsStorage fills them at start.
    /// </summary>
    public class CommonAppSettings : ICommonAppSettings
    {
        public int SyncInterval { get; set; }

        public bool LogDeviceData { get; set; }

        public int MockDeviceConnectInterval { get; set; }

        public int MockDeviceDisconnectInterval { get; set; }

        public IList<string> Mocks { get; set; }

        public IDictionary<DeviceType, Encoding> DeviceOutputEncoding { get; set; }

        public bool IsBelnoDorDeviceDetectionEnabled { get; set; }

        public string Env { get; set; }
    }
}
