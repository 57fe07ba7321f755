/*
 * Checks that plugging a port in while a download is in progress does not pick that port.
 */
using GarvoNix.Core.Device;
using GarvoNix.Core.ViewModel;
using Spruce.BusinessLayer.Model.Device;
using Spruce.Mocks;
using Xunit;

namespace GarvoNix.Tests.ViewModels
{
    public class DownloadDataViewModelTests
    {
        [Fact]
        public void PortPluggedInDuringADownloadWithNoPortChosenLeavesTheChoiceEmpty()
        {
            var ports = new SerialPorts();
            // A nonzero progress marks a download as under way.
            var page = new DownloadDataViewModel(null, null, null, null, ports, new MockCommonAppSettings(),
                new DevicesController(null, new MockLogger(), ports, null)) { Progress = 40 };

            ports.Plug("COM3", SerialPortType.COM);

            // With no port chosen before, the choice stays empty rather than moving to the new
            // port.
            Assert.Null(page.ComPort);
        }
    }
}
