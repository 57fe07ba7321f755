/*
 * Coordinates test records between device connections, protocol parsers and result storage. Both
 * download methods open a passive or active device, or a mock when the device type's name is
 * listed in the Mocks setting. They stream raw bytes into memory while reporting progress mapped
 * onto 0–70, then report 80, 90 and 100 as the download ends, parsing starts and results are
 * applied to the test details. The other methods look up, save, update, clear and drop stored
 * tests, and route active devices to an ActiveTestController instead of local storage. Storage and
 * logger come from the base class, which also supplies the null checks run before most storage
 * calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Spruce.BusinessLayer;
using Spruce.BusinessLayer.Interfaces;
using Spruce.DataLayer;
using Spruce.BusinessLayer.Model.Exceptions;
using Spruce.Mocks;
using Spruce.Parser;
using GarvoNix.Model.Device;

namespace GarvoNix.Core.BusinessLogic
{
    public class TestController : TestDetailsControllerBase, ITestController
    {
        /// <summary>
        /// Wait of 18000 seconds (five hours) allowed for the first data, passed with the read
        /// timeout below to DownloadRawData in both download methods.
        /// </summary>
        private static readonly TimeSpan InitialDataTimeout = TimeSpan.FromSeconds(18000.0);
        private static readonly TimeSpan DataReadTimeout = TimeSpan.FromSeconds(1.0);

        /// <summary>
        /// Byte count at which download progress reaches its cap; larger downloads keep reporting
        /// DownloadStage.
        /// </summary>
        private const int MaxBytesProgress = 3000;
        /// <summary>
        /// Progress percentages run 0–70 during transfer, then jump to the fixed milestones 80, 90
        /// and 100.
        /// </summary>
        private const int DownloadStage = 70;

        //not calculated
        private const int DownloadCompleted = 80;

        private const int ParsingStage = 90;
        private const int SavingStage = 100;

        private readonly IDevicesController _devicesControler;
        private readonly IDeviceProtocolParserFactory _parserFactory;
        private readonly ICommonAppSettings _settings;
        private readonly IUserSettings _userSettings;

        public TestController(IDevicesController devicesControler, ITestResultsStorage storage, IDeviceProtocolParserFactory parserFactory, ILogger logger, ICommonAppSettings settings, IUserSettings userSettings) : base(storage, logger)
        {
            _devicesControler = devicesControler;
            _parserFactory = parserFactory;
            _settings = settings;
            _userSettings = userSettings;
        }

        /// <summary>
        /// Connects on the named serial port, reads all raw bytes, parses them and fills the stored
        /// test details for id, returning them; nothing in this method writes them back to storage.
        /// </summary>
        public async Task<TestDetails> DownloadDataFromPassiveDeviceAsync(CancellationToken ct, TestId id, string port,
                                                        Action<DownloadDataProgress> progressCallback)
        {
            _logger.Log(LogLevel.Info, Subsystem.Controller, "Connecting to device on port " + port);

            IPassiveDeviceController passiveDevice;

            try
            {
                // A device type listed by name in the Mocks setting gets a MockPassiveDevice and
                // no port is opened.
                if (_settings.Mocks.Contains(id.Device.Type.ToString()))
                {
                    // Autotests mode, Manual testers uses mocks from the Tester menu
                    passiveDevice = new MockPassiveDevice(id.Device.Type);
                }
                else
                {
                    // SN1027 devices are opened at 1200 baud, 8 data bits, one stop bit, no
                    // parity, RTS off and XOn/XOff handshake; every other type uses the default
                    // serial parameters.
                    passiveDevice = id.Device.Type == DeviceType.SN1027 ?
                        _devicesControler.OpenPassiveDevice(port, new SerialPortParameters
                        {
                            BaudRate = 1200,
                            DataBits = 8,
                            StopBits = System.IO.Ports.StopBits.One,
                            Parity = System.IO.Ports.Parity.None,
                            RtsEnable = false,
                            Handshake = System.IO.Ports.Handshake.XOnXOff
                        }) :
                        _devicesControler.OpenPassiveDevice(port, SerialPortParameters.Default);
                }
            }
            catch (ArgumentException)
            {
                // Only an ArgumentException from opening the port becomes a
                // DeviceCommunicationException with a user-facing message; other exceptions pass
                // through unchanged.
                var message = "Unable to connect to " + port + ". Please change port or try later.";
                _logger.Log(LogLevel.Error, Subsystem.Controller, message);

                throw new DeviceCommunicationException(message);
            }

            // Holds the whole download in memory; its length feeds the completion message and
            // ToArray supplies the bytes to parse.
            var ms = new MemoryStream();

            await passiveDevice.DownloadRawData(
                ct,
                ms,
                InitialDataTimeout,
                DataReadTimeout,
                downloadedBytes =>
                {
                    // Maps the running byte count onto 0–70, e.g. 1500 bytes gives 35.
                    int progress = CalculateProgressFromBytes(downloadedBytes);

                    progressCallback(new DownloadDataProgress(progress, string.Format("Downloaded {0} bytes...", downloadedBytes)));
                });

            progressCallback(new DownloadDataProgress(DownloadCompleted,
                                    string.Format("Download completed, downloaded {0} bytes...", ms.Length)));

            var bytes = ms.ToArray();
            // Raw bytes are logged only when LogDeviceData is on.
            if (_settings.LogDeviceData)
            {
                _logger.LogDeviceOutput(id.Device, bytes);
            }

            # region Parse raw data

            progressCallback(new DownloadDataProgress(ParsingStage, "Parsing received data..."));

            // The SN1027 type is taken from the id; for every other type it is detected from the
            // downloaded bytes, so the parser matches what the device sent.
            var deviceType = id.Device.Type == DeviceType.SN1027
                ? DeviceType.SN1027
                : new BelnoDorDeviceTypeResolver().Resolve(bytes);

            var parser = _parserFactory.CreateParser(deviceType);

            var readings = parser.Parse(bytes);

            // save raw readings
            progressCallback(new DownloadDataProgress(SavingStage, "Saving results..."));

            // Details are loaded and overwritten with parsed and raw results before the type check
            // below, so a mismatch throws after this object has been changed.
            var testDetails = _storage.GetDetails(id);
            testDetails.Results = readings;
            testDetails.RawResults = bytes;
            #endregion

            // Firmware issue: If raw data contains more that 1 test, the type will be actually different.
            if (testDetails.Id.Device.Type != deviceType)
            {
                // A detected type that differs from the test's recorded device type rejects the
                // download.
                throw new WrongDeviceTypeException(testDetails.Id.Device.Type, deviceType);
            }

            // RS300 and RS800 report their own serial and test id, so the device id is rebuilt
            // from the parsed serial and both DeviceId and Id.Device point to it.
            if (deviceType == DeviceType.RS300 || deviceType == DeviceType.RS800)
            {
                testDetails.DeviceId = new DeviceId(deviceType, readings.Serial);

                testDetails.Id.Device = testDetails.DeviceId;

                testDetails.DeviceTestId = readings.TestId;
            }
            else if (deviceType == DeviceType.SN1027)
            {
                // For SN1027 the copy runs the other way: the stored DeviceTestId overwrites the
                // parsed results' TestId.
                testDetails.Results.TestId = testDetails.DeviceTestId;
            }
            // A Delay present in the readings replaces the stored one; null keeps the stored
            // value.
            testDetails.Delay = readings.Delay ?? testDetails.Delay;

            // RS800 duration includes the delay: 24 recorded hours with a 2-hour delay gives 26;
            // other types use the recorded hours alone.
            testDetails.TestDuration = deviceType == DeviceType.RS800
                ? readings.HoursRecorded + testDetails.Delay
                : readings.HoursRecorded;

            // Both flags are cleared whatever their stored values were.
            testDetails.IsCompleted = false;
            testDetails.IsSynchronized = false;

            _logger.Log(LogLevel.Info, Subsystem.Controller, "The test result has been successfully downloaded from " + port);
            return testDetails;
        }

        private int CalculateProgressFromBytes(int bytes)
        {
            // Clamps to MaxBytesProgress, then scales with integer arithmetic: 4500 bytes clamps
            // to 3000 and gives 70, while 100 bytes gives 70*100/3000 = 2, truncated from 2.33.
            return DownloadStage * Math.Min(bytes, MaxBytesProgress) / MaxBytesProgress;
        }

        public void MarkCompleted(TestId id)
        {
            _storage.CompleteTest(id);
        }

        public TestId FindTest(DeviceId deviceId, string deviceTestId)
        {
            // Active devices are searched through an ActiveTestController built on the device
            // instead of local storage.
            if (deviceId.IsActive)
            {
                var dev = _devicesControler.GetActiveDevice(deviceId);

                var ctrl = new ActiveTestController(dev);

                return ctrl.FindTest(deviceTestId);
            }
            else
            {
                // Among stored tests of this device with the matching DeviceTestId and a start
                // time, the earliest start wins; null is returned when none match.
                var test = _storage
                    .FindByDevice(deviceId)
                    .Where(t => t.DeviceTestId == deviceTestId && t.Start.HasValue)
                    .OrderBy(x => x.Start)
                    .FirstOrDefault();

                return test == null ? null : new TestId { Device = deviceId, Uid = test.Uid };
            }
        }

        public IEnumerable<TestId> FindTests(DeviceId deviceId, string deviceTestId)
        {
            // Same filter and order as the passive branch of FindTest but returns every match,
            // materialized into a list; active devices are not routed to the device here.
            return _storage
                .FindByDevice(deviceId)
                .Where(t => t.DeviceTestId == deviceTestId && t.Start.HasValue)
                .OrderBy(x => x.Start)
                .Select(t => t.Id)
                .ToList();
        }

        /// <summary>
        /// Creates a fresh TestId, stamps its Uid onto the test, fills in the device test id and
        /// tester info, saves under test.DeviceId and returns the new id.
        /// </summary>
        public TestId SaveTestToLocalStorage(TestDetails test)
        {
            _logger.Log(LogLevel.Info, Subsystem.Controller,
                        string.Format("Try to save test to local storage. TestId: {0} DeviceTestId:  {1}", test.Id,
                                      test.DeviceTestId));

            CheckTestDetails(test);
            CheckDeviceId(test.DeviceId);

            var testId = TestId.NewId();

            testId.Device = test.DeviceId;

            test.Uid = testId.Uid;

            // RS2-family tests without a DeviceTestId take the id reported by the connected
            // device; EnsureConnected is called only in this case.
            if (test.DeviceId.Type.IsRS2() && string.IsNullOrEmpty(test.DeviceTestId))
            {
                // Set custom test Id to rad4
                var device = _devicesControler.EnsureConnected(test.DeviceId);
                test.DeviceTestId = device.TestId;
            }

            if (test.DeviceId.Type == DeviceType.SN1027)
            {
                // SN1027 ids are always rebuilt as "SN-", the serial, "-", then the start time as
                // year_month_day_hour_minute, or the new Uid when there is no start.
                test.DeviceTestId = "SN-" + test.DeviceId.Serial + "-" + (test.Start?.ToString("yyyy_MM_dd_HH_mm") ?? testId.Uid);
            }

            // With no user settings the tester and company fields become null.
            test.TesterFirstName = _userSettings?.TesterFirstName;
            test.TesterLastName = _userSettings?.TesterLastName;
            test.CompanyName = _userSettings?.CompanyName;
            _storage.SaveDetails(test.DeviceId, test);
            _logger.Log(LogLevel.Info, Subsystem.Controller,
                        string.Format("Test {0} DeviceTestId:  {1} has been saved", test.Id,
                                      test.DeviceTestId));
            return testId;
        }

        /// <summary>
        /// Hides the base method with new, so calls through a base-class reference skip the
        /// active-device route; active devices read details from the device, passive ones from
        /// storage, where a missing test throws.
        /// </summary>
        public new TestDetails GetTestDetails(TestId id)
        {
            if (id.Device.IsActive)
            {
                var dev = _devicesControler.GetActiveDevice(id.Device);
                var ctrl = new ActiveTestController(dev);
                return ctrl.GetTestDetails(id);
            }

            return base.GetTestDetails(id);
        }

        /// <summary>
        /// Saves under test.DeviceId and flags id for synchronization; id is only checked and used
        /// for that flag, not to locate the record.
        /// </summary>
        public void UpdateTestDetails(TestId id, TestDetails test)
        {
            _logger.Log(LogLevel.Info, Subsystem.Controller,
                        string.Format("Update. TestId: {0} DeviceTestId:  {1}", id, test.DeviceTestId));

            CheckTestId(id);
            CheckTestDetails(test);
            CheckDeviceId(test.DeviceId);

            _storage.SaveDetails(test.DeviceId, test);
            _storage.MarkForSyncrhonization(id);
            _logger.Log(LogLevel.Info, Subsystem.Controller,
                        string.Format("Test {0} DeviceTestId:  {1} has been updated", test.Id,
                                      test.DeviceTestId));
        }

        public void DropTest(TestId id)
        {
            _logger.Log(LogLevel.Info, Subsystem.Controller, string.Format("Drop test. TestId: {0}.", id));

            CheckTestId(id);

            // Dropping is allowed for four flag combinations: none of results, completed and
            // synchronized set; results and synchronized without completed; completed alone; or
            // all three set. The other four combinations throw.
            var details = _storage.GetDetails(id);

            // not results   |   not synchr    |   not completed  == not started test
            var notStarted = !details.HasTestResults && !details.IsCompleted && !details.IsSynchronized;

            // results       |   synchr        |   not completed
            var notFinished = details.HasTestResults && details.IsSynchronized && !details.IsCompleted;

            // no results    |   not synchr    |   completed
            var doneNotSynchr = !details.HasTestResults && !details.IsSynchronized && details.IsCompleted;

            // results       |   completed     |   synchr
            var emptyNotSynchr = details.HasTestResults && details.IsCompleted && details.IsSynchronized;

            // Non-short-circuit | has no side effect here because every operand is an already
            // computed boolean.
            var canDrop = notStarted | notFinished | doneNotSynchr | emptyNotSynchr;

            if (!canDrop)
            {
                throw new BusinessAssertionException(string.Format("Unable to remove unsynchronized test {0}", id));
            }

            _storage.DropTest(id);

            _logger.Log(LogLevel.Info, Subsystem.Controller, string.Format("Test {0} has been dropped.", id));
        }

        /// <summary>
        /// Drops without checking id for null or the test's state.
        /// </summary>
        public void ForceDropTest(TestId id)
        {
            _logger.Log(LogLevel.Info, Subsystem.Controller, string.Format("Drop test. TestId: {0}.", id));

            _storage.DropTest(id);

            _logger.Log(LogLevel.Info, Subsystem.Controller, string.Format("Test {0} has been dropped.", id));
        }

        public IEnumerable<TestDetails> OpenedTests(DeviceId device)
        {
            CheckDeviceId(device);
            return _storage.FindOpened(device);
        }
        public IEnumerable<TestDetails> DoneTests(DeviceId device)
        {
            CheckDeviceId(device);
            return _storage.FindDone(device);
        }

        /// <summary>
        /// Removes downloaded data
        /// </summary>
        /// <param name="id">Test to clear</param>
        /// <returns>Cleared test</returns>
        public TestDetails ClearDownloadedData(TestId id)
        {
            _logger.Log(LogLevel.Info, Subsystem.Controller, string.Format("Clear data. Test Id: {0}", id));

            // get test details
            TestDetails test = GetTestDetails(id);

            // clear data
            test.Results = null;
            // Results and raw bytes are removed and the synchronized flag cleared; the details
            // came through this class's GetTestDetails, so for an active device the device's
            // details are what gets saved to storage.
            test.RawResults = null;
            test.IsSynchronized = false;

            // save test details to temp storage
            _storage.SaveDetails(test.DeviceId, test);

            _logger.Log(LogLevel.Info, Subsystem.Controller, string.Format("Data for test {0} has been cleared.", id));
            return test;
        }

        public async Task<TestDetails> DownloadDataFromActiveDeviceAsync(CancellationToken ct, TestId id, Action<DownloadDataProgress> progressCallback)
        {
            // EnsureConnected runs before the mock check, so a connected device is needed even in
            // mock mode.
            var device = _devicesControler.EnsureConnected(id.Device);

            IActiveDeviceController activeDevice;

            // The mock is fed RS2 sample results and keeps the real device's ActiveTest when the
            // device also implements IActiveDeviceController.
            if (_settings.Mocks.Contains(id.Device.Type.ToString()))
            {
                // Autotests mode, Manual testers uses mocks from the Tester menu
                activeDevice = new MockActiveDevice(device, true, MockUtils.GetResultsMock(DeviceType.RS2)) { ActiveTest = (device as IActiveDeviceController)?.ActiveTest };
            }
            else
            {
                activeDevice = _devicesControler.OpenActiveDevice(device);
            }

            _logger.Log(LogLevel.Info, Subsystem.Controller, string.Format("Download data from alpha device. {0}", device.Id));

            // Unlike the passive path, progress starts with an explicit 0 report.
            progressCallback(new DownloadDataProgress(0, "Start downloaded results..."));

            var ms = new MemoryStream();

            await activeDevice.DownloadRawData(
                ct,
                ms,
                InitialDataTimeout,
                DataReadTimeout,
                downloadedBytes =>
                {
                    int progress = CalculateProgressFromBytes(downloadedBytes);
                    progressCallback(new DownloadDataProgress(progress, string.Format("Downloaded {0} bytes...", downloadedBytes)));
                });
            progressCallback(new DownloadDataProgress(DownloadCompleted, string.Format("Download completed, downloaded {0} bytes...", ms.Length)));

            var bytes = ms.ToArray();
            if (_settings.LogDeviceData)
            {
                _logger.LogDeviceOutput(id.Device, bytes);
            }

            #region Parse raw data

            progressCallback(new DownloadDataProgress(ParsingStage, "Parsing received data..."));
            // The parser is chosen from the connected device's type, with no type detection from
            // the bytes.
            var parser = _parserFactory.CreateParser(device.Id.Type);
            var readings = parser.Parse(bytes);
            
            // save raw readings
            progressCallback(new DownloadDataProgress(SavingStage, "Saving results..."));
            #endregion

            // Results go into the active device's ActiveTest, which is returned; storage is not
            // read or written here.
            var testDetails = activeDevice.ActiveTest;
            // Missing readings or Delay give 0; Start and End become null when readings is null.
            testDetails.Delay = readings?.Delay ?? 0;
            testDetails.Start = readings?.TestStart;
            testDetails.End = readings?.TestEnd;
            if (testDetails.Start!=null && testDetails.End!=null)
            {
                // Duration is whole hours from Start to End, truncated: 25.9 hours gives 25; it
                // stays unchanged if either end is missing.
                testDetails.TestDuration = (int) testDetails.End.Value.Subtract((DateTimeOffset)testDetails.Start).TotalHours;
            }
            
            testDetails.Results = readings;
            testDetails.RawResults = bytes;
            // Only IsCompleted is reset; IsSynchronized keeps its value.
            testDetails.IsCompleted = false;

            _logger.Log(LogLevel.Info, Subsystem.Controller, string.Format("Download data has been download. DeviceId: {0}. TestId: {1}", device.Id, testDetails.DeviceTestId));
            return testDetails;
        }

        /// <summary>
        /// Return number of incomplete tests.
        /// </summary>
        public int TotalIncompleteTests()
        {
            return _storage.TotalIncompletedTest();
        }
    }
}
