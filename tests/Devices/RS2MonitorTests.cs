/*
 * Plugs the RS2Monitor program into a MonitorCable and drives the program's own device stack
 * against it. PlugIn starts the monitor process and waits for its first output line. It then
 * builds a DevicesController on a background thread that runs a dispatcher loop for the port
 * watch, and waits for DeviceAdded on the cable's port. Connect then connects the
 * RS2ComActiveDevice and moves the controller's entry from the unknown-port id to the monitor's
 * real id. The tests cover removal when the cable is pulled, the start/download/reconnect/stop
 * cycle of a test, completed tests with the QC counter and clock, and the start limits. Dispose
 * ends the dispatcher loop, kills the monitor, pulls the cable and releases the storage.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;
using GarvoNix.Core.BusinessLogic;
using GarvoNix.Core.Device;
using GarvoNix.Tests.Storage;
using GarvoNix.Tests.Support;
using Spruce.BusinessLayer;
using Spruce.BusinessLayer.Exceptions;
using Spruce.BusinessLayer.Interfaces;
using Spruce.DataLayer;
using Spruce.Mocks;
using Spruce.Parser;
using Xunit;

namespace GarvoNix.Tests.Devices
{
    /// <summary>
    /// An RS2-family monitor, the RS2 monitor stand-in (stubs/RS2Monitor) on a pty, plugged in: the
    /// program's port watch (SerialPortController) finds its port, DevicesController wraps it in an
    /// RS2ComActiveDevice, and the tester works with it as the device view does.
    /// </summary>
    public sealed class RS2MonitorTests : IDisposable
    {
        private readonly LocalStorage _local = new LocalStorage();
        /// <summary>
        /// A fresh suffix keeps this test's port name from matching a port left by any other cable.
        /// </summary>
        private readonly MonitorCable _cable = new MonitorCable("/dev/ttyUSB-garvonix-" + Guid.NewGuid().ToString("N").Substring(0, 8));
        /// <summary>
        /// Configured and started only in PlugIn, so Dispose must cope with a process that never
        /// ran.
        /// </summary>
        private readonly Process _monitor = new Process();
        /// <summary>
        /// PushFrame on the port-watch thread loops until Continue is set to false, which Dispose
        /// does.
        /// </summary>
        private readonly DispatcherFrame _portWatch = new DispatcherFrame();
        private DevicesController _devices;
        private RS2ComActiveDevice _device;

        public RS2MonitorTests()
        {
            MapperSetup.EnsureInitialized();
        }

        public void Dispose()
        {
            // Ends the port-watch thread's dispatcher loop so that the thread can return.
            _portWatch.Continue = false;
            try
            {
                // Kill throws InvalidOperationException when the process was never started or has
                // already exited.
                _monitor.Kill();
            }
            catch (InvalidOperationException)
            {
                // not started, or already ended
            }

            // A cable that a test already pulled is skipped here, since MonitorCable.Dispose acts
            // only while its process is still running.
            _cable.Dispose();
            _local.Dispose();
        }

        [Fact]
        public async Task PluggedMonitorConnectsAndGoesWithItsPort()
        {
            await Connect();
            Assert.Equal(new DeviceId(DeviceType.ALPHA516, "5160"), _device.Id);
            Assert.False(_device.TestInProgress);

            // Subscribed before the cable is pulled so the removal event cannot be missed.
            var removed = Event<DeviceEventArgs>(h => _devices.DeviceRemoved += h);
            _cable.Dispose();
            Assert.Equal(_device.Id, (await Within(removed)).Id);
            // Eventually polls up to 100 times at 100 ms, so removal from the controller has about
            // ten seconds.
            MonitorCable.Eventually(() => _devices.GetDevice(_device.Id) == null);
        }

        [Fact]
        public async Task StartedTestIsDownloadedReloadedAndStopped()
        {
            await Connect();

            // The 12 passed here reappears as the twelve recorded hours and the twelve-hour span
            // asserted after Stop.
            var deviceTestId = await _device.Start(new TestDetails { DeviceId = _device.Id, CustomerName = "Jo Smith" }, 0, 12);
            Assert.Equal(deviceTestId, _device.TestId);
            // The "1-" prefix marks the first test the freshly started monitor runs.
            Assert.StartsWith("1-", deviceTestId);

            var settings = new MockCommonAppSettings();
            var tests = new TestController(_devices, _local.Storage, new ParserFactory(settings), new MockLogger(), settings, new MockUserSettings());
            var downloaded = await tests.DownloadDataFromActiveDeviceAsync(CancellationToken.None, new TestId { Device = _device.Id, Uid = deviceTestId }, p => { });
            Assert.Equal("Jo Smith", downloaded.CustomerName);
            Assert.Equal(12, downloaded.Results.HoursRecorded);
            Assert.Equal(2.2, downloaded.Results.HourReadings[0].RadonLevel.Measure, 1);

            // in mock mode the recorded capture is parsed into the monitor's running test
            var mocks = new MockCommonAppSettings(_device.Id.Type.ToString());
            // With settings named by the device type, the recorded capture is parsed into the
            // device's own ActiveTest object instead of being read from the monitor.
            var mocked = await new TestController(_devices, _local.Storage, new ParserFactory(mocks), new MockLogger(), mocks, new MockUserSettings())
                .DownloadDataFromActiveDeviceAsync(CancellationToken.None, new TestId { Device = _device.Id, Uid = deviceTestId }, p => { });
            Assert.Same(_device.ActiveTest, mocked);
            Assert.Equal(MockUtils.GetResultsMock(DeviceType.RS2), mocked.RawResults);
            // The capture records 4 hours, unlike the 12 the monitor reported, which shows its
            // data replaced the downloaded results.
            Assert.Equal(4, mocked.Results.HoursRecorded);

            // connecting again loads the running test, through the sync controller
            Assert.True(await _device.Connect());
            // After reconnecting, the monitor's running test is back with its 12 hours, replacing
            // the mocked 4-hour results.
            Assert.Equal(deviceTestId, _device.ActiveTest.DeviceTestId);
            Assert.Equal(12, _device.ActiveTest.Results.HoursRecorded);

            await _device.Stop();
            Assert.False(_device.TestInProgress);
            Assert.Null(_device.ActiveTest);
            var stopped = _device.CompletedTests.Single();
            Assert.Equal(deviceTestId, stopped.DeviceTestId);
            Assert.True(stopped.IsCompleted);
            Assert.Equal(TimeSpan.FromHours(12), stopped.End - stopped.Start);
        }

        [Fact]
        public async Task CompletedTestsAreLoadedAndDeletedAndQcCounterReset()
        {
            // The monitor's --tests option sets the count of stored tests, which also shows up as
            // the QC counter of 2.
            await Connect("--tests 2");
            Assert.Equal(2, _device.QCCounter);

            var completed = await _device.GetCompletedTest(CancellationToken.None, p => { });
            Assert.Equal(new[] { 24, 24 }, completed.Select(t => t.Results.HoursRecorded));
            var first = completed.Single(t => t.DeviceTestId.StartsWith("1-"));

            // Deleting by device test id must drop the test from CompletedTests, and a fresh fetch
            // returns only the "2-" test; a null progress callback is accepted.
            await _device.DeleteTest(first.DeviceTestId);
            Assert.DoesNotContain(first, _device.CompletedTests);
            Assert.StartsWith("2-", (await _device.GetCompletedTest(CancellationToken.None, null)).Single().DeviceTestId);

            await _device.ResetQC();
            // Counter and clock changes show only after a new Connect reads them back; the
            // 30-second window allows for the time that passes between SetClock and the read.
            var clock = new DateTimeOffset(2030, 1, 2, 3, 4, 5, TimeSpan.Zero);
            await _device.SetClock(clock);
            await _device.Connect();
            Assert.Equal(0, _device.QCCounter);
            Assert.InRange(_device.DeviceUtcDateTime, clock, clock.AddSeconds(30));
        }

        [Fact]
        public async Task StartIsRefusedOverTheTestLimitAndAtTheQcLimit()
        {
            // These monitor options put its stored tests and QC counter at their limits, so the QC
            // check fails and Start is refused.
            await Connect("--tests 10 --qc 49");

            Assert.False(_device.CheckQCCounter());
            await Assert.ThrowsAsync<RS2OverlimitTestsException>(() => _device.Start(new TestDetails { DeviceId = _device.Id }, 0, 12));
        }

        private async Task Connect(string monitorOptions = "")
        {
            await PlugIn(monitorOptions);
            // The unknown-port id is captured before Connect replaces _device.Id with the
            // monitor's real id.
            var unknown = _device.Id;
            Assert.True(await _device.Connect());
            // Without this, the controller would still list the device under its port id, and
            // lookups by the real id would find nothing.
            _devices.ReplaceUnkownDevice(unknown, _device.Id);
        }

        /// <summary>
        /// Starts the stand-in on the cable, and the port watch, which finds the new port.
        /// </summary>
        private async Task PlugIn(string monitorOptions = "")
        {
            // Continuations run off the process output thread, so awaiting code does not run
            // inside the output callback.
            var listening = new TaskCompletionSource<string>(TaskCreationOptions.RunContinuationsAsynchronously);
            // TrySetResult keeps only the first line; later lines, including the null sent when
            // output ends, are ignored.
            _monitor.OutputDataReceived += (s, e) => listening.TrySetResult(e.Data);
            _monitor.StartInfo = new ProcessStartInfo("mono", $"{Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "RS2Monitor.exe")} {_cable.MonitorEnd} {monitorOptions}")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            };
            _monitor.Start();
            _monitor.BeginOutputReadLine();
            Assert.StartsWith("RS2 monitor", await Within(listening.Task));

            var sync = new SyncController(_local.Storage, new MockWebsiteApi(), new MockLogger());
            var started = new TaskCompletionSource<bool>();
            // DevicesController is built on this thread so that the port watch's timer belongs to
            // its dispatcher, which PushFrame keeps running; as a background thread it cannot keep
            // the process alive.
            new Thread(() =>
            {
                // the port watch's timer runs on this thread's dispatcher; detection of BelnoDor USB
                // devices is off, as ptys have no USB identity
                _devices = new DevicesController(_local.UnitOfWork, new MockLogger(),
                    new SerialPortController(new MockLogger(), new MockCommonAppSettings { IsBelnoDorDeviceDetectionEnabled = false }), sync);
                started.SetResult(true);
                Dispatcher.PushFrame(_portWatch);
            }) { IsBackground = true }.Start();
            // _devices must be assigned before the DeviceAdded subscription below.
            await started.Task;

            // The filter ignores any other port the watch reports and completes only for this
            // cable's port path.
            var added = Event<DeviceEventArgs>(h => _devices.DeviceAdded += h, e => e.Id.Serial == _cable.PortEnd);
            var id = (await Within(added)).Id;
            // Until it connects, the device is known only as UnknownCom with its port path as the
            // serial.
            Assert.Equal(new DeviceId(DeviceType.UnknownCom, _cable.PortEnd), id);
            _device = (RS2ComActiveDevice)_devices.GetActiveDevice(id);
        }

        /// <summary>
        /// Completes on the first event that matches (or on any event when matches is null). The
        /// handler stays subscribed, and later events are ignored by TrySetResult.
        /// </summary>
        private static Task<T> Event<T>(Action<EventHandler<T>> subscribe, Func<T, bool> matches = null)
        {
            var raised = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            subscribe((s, e) =>
            {
                if (matches == null || matches(e))
                {
                    raised.TrySetResult(e);
                }
            });
            return raised.Task;
        }

        private static async Task<T> Within<T>(Task<T> task)
        {
            // On timeout WhenAny returns the delay and the assertion fails instead of hanging;
            // awaiting task again yields its result or rethrows its exception.
            Assert.Same(task, await Task.WhenAny(task, Task.Delay(TimeSpan.FromSeconds(15))));
            return await task;
        }
    }
}
