/*
 * Drives passive-monitor downloads through TestController. Each test first stores a test with a
 * device id and a start time through the local storage. It then either downloads over a
 * MonitorCable whose far end prints a recorded capture, or downloads in mock mode without any
 * cable. Checks cover the device identity and test id taken from the printout, the duration, the
 * first reading and the raw bytes. Failure cases cover a printout from the wrong model, a port
 * that does not exist, and a port that never sends anything.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using GarvoNix.Core.BusinessLogic;
using GarvoNix.Core.Device;
using GarvoNix.Model.Device;
using GarvoNix.Tests.Storage;
using Spruce.BusinessLayer;
using Spruce.BusinessLayer.Exceptions;
using Spruce.BusinessLayer.Model.Exceptions;
using Spruce.DataLayer;
using Spruce.Mocks;
using Spruce.Parser;
using Xunit;

namespace GarvoNix.Tests.Devices
{
    /// <summary>
    /// Printouts of the passive monitors downloaded by TestController over the serial port, here a
    /// pty with the passive monitor stand-in on its other end, into a test of the local storage.
    /// </summary>
    public sealed class PassiveMonitorTests : IDisposable
    {
        /// <summary>
        /// The local storage supplies the unit of work for DevicesController and the storage and
        /// test store for TestController. Dispose releases it.
        /// </summary>
        private readonly LocalStorage _local = new LocalStorage();
        private readonly DevicesController _devices;

        public PassiveMonitorTests()
        {
            // The controller gets a real SerialPortController and no sync controller; passive
            // downloads here need only the port.
            _devices = new DevicesController(_local.UnitOfWork, new MockLogger(),
                new SerialPortController(new MockLogger(), new MockCommonAppSettings()), null);
        }

        public void Dispose()
        {
            _local.Dispose();
        }

        /// <summary>
        /// Columns: device type, serial stored with the test, start hour, expected device serial,
        /// expected device test id, duration in hours and first-hour radon. The two SN1027 rows
        /// differ only in start hour, 8 and 20, and their expected ids differ only in the ending,
        /// _08_00 and _20_00. RS300 and RS800 tests are stored with an empty serial, and the serial
        /// is expected to come from the printout.
        /// </summary>
        [Theory]
        [InlineData(DeviceType.RS300, "", 8, "300417", "0057", 16, 118)]
        [InlineData(DeviceType.RS800, "", 8, "800233", "0112", 30, 1.7)]
        [InlineData(DeviceType.SN1027, "104417", 8, "104417", "SN-104417-2018_05_14_08_00", 20, 1.2)]
        [InlineData(DeviceType.SN1027, "104417", 20, "104417", "SN-104417-2018_05_14_20_00", 20, 1.2)]
        public async Task PrintoutIsDownloadedIntoItsTest(DeviceType type, string serial, int startHour, string deviceSerial,
            string deviceTestId, int duration, double firstHourRadon)
        {
            var id = NewTest(type, serial, startHour);

            var test = await Download(id, MockUtils.GetResultsMock(type));

            Assert.Equal(new DeviceId(type, deviceSerial), test.DeviceId);
            Assert.Equal(deviceTestId, test.DeviceTestId);
            Assert.Equal(deviceTestId, test.Results.TestId);
            Assert.Equal(duration, test.TestDuration);
            // Compared to one decimal place.
            Assert.Equal(firstHourRadon, test.Results.HourReadings[0].RadonLevel.Measure, 1);
            // The stored raw result must be the printed bytes unchanged.
            Assert.Equal(MockUtils.GetResultsMock(type), test.RawResults);
        }

        [Fact]
        public async Task PrintoutOfAnotherModelIsRefused()
        {
            var id = NewTest(DeviceType.RS300, "");

            // The stored test is an RS300 but the cable prints the RS800 capture.
            await Assert.ThrowsAsync<WrongDeviceTypeException>(() => Download(id, MockUtils.GetResultsMock(DeviceType.RS800)));
        }

        [Fact]
        public async Task UnavailableAndSilentPortsFail()
        {
            var id = NewTest(DeviceType.RS300, "");
            // No pty has this name, so opening the port fails before any data is read.
            await Assert.ThrowsAsync<DeviceCommunicationException>(
                () => Controller(new MockCommonAppSettings()).DownloadDataFromPassiveDeviceAsync(CancellationToken.None, id, "/dev/ttyUSB-none", p => { }));

            using (var cable = new MonitorCable())
            {
                // Nothing prints on this cable, so the download can only run into one of its two
                // short timeouts.
                var device = _devices.OpenPassiveDevice(cable.PortEnd, SerialPortParameters.Default);
                await Assert.ThrowsAsync<ComPortTimeoutException>(
                    () => device.DownloadRawData(CancellationToken.None, new MemoryStream(), TimeSpan.FromSeconds(0.5), TimeSpan.FromSeconds(1)));
            }
        }

        [Fact]
        public async Task MockedMonitorDownloadsItsCapture()
        {
            var id = NewTest(DeviceType.RS300, "");

            // The settings name a device type, so the download succeeds on a port name that no
            // cable provides and yields the RS300 capture.
            var test = await Controller(new MockCommonAppSettings("RS300")).DownloadDataFromPassiveDeviceAsync(CancellationToken.None, id, "COM9", p => { });

            Assert.Equal(new DeviceId(DeviceType.RS300, "300417"), test.DeviceId);
            Assert.Equal(16, test.Results.HoursRecorded);
            Assert.Equal(MockUtils.GetResultsMock(DeviceType.RS300), test.RawResults);
        }

        private TestController Controller(MockCommonAppSettings settings)
        {
            // A new controller for each call lets every test choose its own settings, and the
            // parser factory shares those same settings.
            return new TestController(_devices, _local.Storage, new ParserFactory(settings), new MockLogger(), settings, new MockUserSettings());
        }

        private TestId NewTest(DeviceType type, string serial, int startHour = 8)
        {
            return _local.Tests.SaveTestToLocalStorage(new TestDetails
            {
                DeviceId = new DeviceId(type, serial),
                Start = new DateTimeOffset(2018, 5, 14, startHour, 0, 0, TimeSpan.Zero),
                CustomerName = "Jo Smith"
            });
        }

        /// <summary>
        /// Downloads the test while the monitor prints, once the program listens on the port.
        /// </summary>
        private async Task<TestDetails> Download(TestId id, byte[] printout)
        {
            // Each download gets its own cable, which is disposed only after the download has
            // returned or failed.
            using (var cable = new MonitorCable())
            {
                // The download is started but not awaited, so it is already listening when the
                // printout arrives.
                var download = Controller(new MockCommonAppSettings()).DownloadDataFromPassiveDeviceAsync(CancellationToken.None, id, cable.PortEnd, p => { });
                // The half-second pause is meant to let the controller open the port before any
                // bytes are written to the far end.
                await Task.Delay(500);
                // Print finishes when the print script exits and its temp file is deleted.
                await cable.Print(printout);
                return await download;
            }
        }
    }
}
