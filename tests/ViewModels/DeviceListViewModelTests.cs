/*
 * Checks that the device list shows the three passive device groups and adds and removes an entry
 * when a serial port is plugged and unplugged.
 */
using System.Linq;
using GarvoNix.Core.Device;
using GarvoNix.Core.ViewModel;
using Spruce.BusinessLayer;
using Spruce.DataLayer;
using Spruce.Mocks;
using Xunit;

namespace GarvoNix.Tests.ViewModels
{
    public class DeviceListViewModelTests
    {
        [Fact]
        public void ListsThePassiveGroupsAndFollowsAnRS2MonitorPluggedAndUnplugged()
        {
            var ports = new SerialPorts();
            // The list is built over a devices controller that watches the given serial ports, so
            // plugging a port changes the list.
            var list = new DeviceListViewModel(new DevicesController(null, new MockLogger(), ports, null), null);
            var passiveGroups = new[] { DeviceId.OldSunNuclearStub, DeviceId.OldRS300Stub, DeviceId.OldRS800Stub };
            Assert.Equal(passiveGroups, list.Devices.Select(d => d.Id));

            ports.Plug("COM7");
            var plugged = list.Devices.Last();
            // A newly plugged port appears last, as an active device of unknown type named after
            // its port.
            Assert.Equal(new DeviceId(DeviceType.UnknownCom, "COM7"), plugged.Id);
            Assert.True(plugged.IsActive);

            ports.Unplug("COM7");
            // Unplugging restores exactly the three passive groups.
            Assert.Equal(passiveGroups, list.Devices.Select(d => d.Id));
        }
    }
}
