/*
 * Drives an RS2 recorder over a serial port. Each operation builds a request with the protocol
 * factory, sends it through the command sender, and parses the reply. The device state is held in
 * an immutable snapshot in _deviceInfo, which is replaced by a clone after each state-changing
 * command, and all the pass-through properties read from that snapshot. Connect has to run first:
 * it fills _deviceInfo, including the active test id, and Start, Stop, DownloadRawData and
 * CreateActiveTest build their result requests from that id. ActiveTest and CompletedTests cache
 * parsed test details between calls and notify listeners through the three events.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Spruce.BusinessLayer;
using Spruce.BusinessLayer.Exceptions;
using Spruce.BusinessLayer.Interfaces;
using Spruce.BusinessLayer.Model.Exceptions;
using Spruce.DataLayer;
using Spruce.Parser.BelnodorRS2;
using GarvoNix.Core.Device;
using GarvoNix.Core.Interfaces;
using GarvoNix.Core.Properties;
using TestId = Spruce.Parser.BelnodorRS2.TestId;
using Mapping = Spruce.Parser.BelnodorRS2.Mapping;

namespace GarvoNix.Core.BusinessLogic
{
    public class RS2ComActiveDevice : IDevice, IActiveDeviceController
    {
        #region fields

        public event EventHandler OnCompletedTestChanged;
        public event EventHandler<ActiveTestEventArgs> OnActiveTestChanged;
        public event EventHandler<ConnectionStatusEventArgs> OnConnectionStatusChanged;

        /// <summary>
        /// Maximum number of tests the device may hold before Start is refused; read from
        /// application settings in the constructor.
        /// </summary>
        private readonly int TESTS_MAX_COUNT;
        /// <summary>
        /// QC counter ceiling used by CheckQCCounter; also read from settings.
        /// </summary>
        private readonly int QC_COUNTER_LIMIT;
        /// <summary>
        /// Gap in milliseconds inserted before many requests so consecutive commands do not follow
        /// each other immediately on the line.
        /// </summary>
        private readonly int PAUSE_BETWEEN_REQUEST = 100;
        /// <summary>
        /// Upper bound on authentication polls in Connect.
        /// </summary>
        private readonly int AUTH_REQUEST_MAX_COUNT = 10;
        private readonly IRS2CommandSender _commandSender;
        private readonly SerialPort _port;
        /// <summary>
        /// Current device snapshot; replaced, never mutated, by RS2DeviceInfo clone helpers
        /// whenever connection or test state changes.
        /// </summary>
        private IDevice _deviceInfo;
        private bool _isConnected = false;
        private readonly IBelnodorRS2ProtocolFactory _protocolFactory;
        /// <summary>
        /// Short read timeout passed to the five-argument SendRequest overload for commands that
        /// only expect a small acknowledgement or list reply.
        /// </summary>
        private readonly TimeSpan _handshakeReadTimeSpan = TimeSpan.FromMilliseconds(300);
        private ISyncController _syncController;
        private ILogger _logger;

        #endregion

        #region Constructor

        /// <summary>
        /// Only stores dependencies and reads the two limits; no traffic is sent and the port is
        /// not opened here.
        /// </summary>
        public RS2ComActiveDevice(SerialPort port, IDevice deviceInfo, IBelnodorRS2ProtocolFactory protocolFactory, ISyncController syncController, ILogger logger, IRS2CommandSender commandSender)
        {
            TESTS_MAX_COUNT = Settings.Default.RS2MaxTestCount;
            QC_COUNTER_LIMIT = Settings.Default.QCCounterLimit;
            _deviceInfo = deviceInfo;
            _port = port;
            _commandSender = commandSender;
            _protocolFactory = protocolFactory;
            _syncController = syncController;
            _logger = logger;
            _isConnected = false;
        }

        #endregion

        #region IDevice interface

        /// <summary>
        /// Closes the port first if it is open, then disposes it.
        /// </summary>
        public void Dispose()
        {
            if (_port.IsOpen)
            {
                _port.Close();
            }
            _port.Dispose();
        }

        public bool CanConnect => true;
        public bool IsConnected => _isConnected;
        public SerialPort Port => _port;

        /// <summary>
        /// Runs the handshake in a fixed order: a connect request, then authentication polled until
        /// it is no longer pending, then a status request. The replies are then combined into a new
        /// device snapshot.
        /// </summary>
        public async Task<bool> Connect()
        {
            try
            {
                ActiveTest = null;
                // A default CancellationToken cannot be cancelled; it only fills the token
                // parameters of the calls below.
                var cts = new CancellationToken();

                // Connect request
                _logger.Log(LogLevel.Trace, Subsystem.DeviceSerialPort, "Send connection request.");
                var connectRequest = _protocolFactory.GetConnectRequest();
                MemoryStream outStream = await _commandSender.SendRequest(connectRequest, cts);
                // The connect reply is needed twice: it supplies the serial, model and active test
                // id, and it seeds the auth request.
                var connectionResponse = _protocolFactory.ParseConnectResponse(outStream);
                if (connectionResponse == null)
                {
                    _logger.Log(LogLevel.Trace, Subsystem.DeviceSerialPort, "No connect response");
                    throw new ComNoRs2ConnectionResponseException("No connect response", _port.PortName);
                }

                // Auth request           
                _logger.Trace(Subsystem.DeviceSerialPort, "Authentication request:");
                var authtRequest = _protocolFactory.GetAuthRequest(connectionResponse);
                ConnectResponse auth = null;
                int authCount = 0;
                // Because of short-circuiting, authCount is only incremented while the reply is
                // missing or Pending, so there are at most 10 sends, each after a 100 ms pause.
                // Example: Pending, Pending, Pending, then Accepted stops after 4 sends.
                while ((auth == null || auth.ConnectStatus == ConnectStatus.Pending) && authCount++ < AUTH_REQUEST_MAX_COUNT)
                {
                    await Task.Delay(TimeSpan.FromMilliseconds(PAUSE_BETWEEN_REQUEST), cts);
                    MemoryStream authStream = await _commandSender.SendRequest(authtRequest, cts);
                    auth = _protocolFactory.ParseConnectResponse(authStream);
                }

                // If the loop ran out of attempts, the last reply is still null or Pending and is
                // treated as no answer.
                if (auth == null || auth.ConnectStatus == ConnectStatus.Pending)
                {
                    _logger.Log(LogLevel.Trace, Subsystem.DeviceSerialPort, "No auth response");
                    throw new ComNoRs2ConnectionResponseException("No auth response", _port.PortName);
                }

                if (auth.ConnectStatus == ConnectStatus.Denied)
                {
                    _logger.Log(LogLevel.Trace, Subsystem.DeviceSerialPort, "Access denied status");
                    throw new BusinessLayerException("RS2 device has answered with Access denied. Please try to connect again.");
                }

                // Status request
                _logger.Trace(Subsystem.DeviceSerialPort, "Status request:");
                var statusRequest = _protocolFactory.GetStatusRequest();
                MemoryStream statusStream = await _commandSender.SendRequest(statusRequest, cts);
                var status = _protocolFactory.ParseStatusResponse(statusStream);

                _deviceInfo = GetDevicInfo(connectionResponse, status);
                // Only Accepted marks the device connected; any other non-pending status that is
                // not Denied leaves it disconnected without an exception.
                _isConnected = auth.ConnectStatus == ConnectStatus.Accepted;
                // When the device reports a running test, its details are fetched from the sync
                // controller and then filled from the device's own result data. If either step
                // fails, a minimal TestDetails holding only the ids is used, so ActiveTest is
                // still set.
                if (_isConnected && _deviceInfo.TestId != null)
                {
                    try
                    {
                        var testDetails = await _syncController.LoadTestDetails(_deviceInfo.Id, _deviceInfo.TestId);
                        await CreateActiveTest(testDetails);
                    }
                    catch (OperationCanceledException exception)
                    {
                        _logger.LogException(Subsystem.DeviceSerialPort, exception);
                        ActiveTest = new TestDetails { Uid = _deviceInfo.TestId, DeviceId = _deviceInfo.Id, DeviceTestId = _deviceInfo.TestId };
                    }
                    catch (Exception exception)
                    {
                        _logger.LogException(Subsystem.DeviceSerialPort, exception);
                        ActiveTest = new TestDetails { Uid = _deviceInfo.TestId, DeviceId = _deviceInfo.Id, DeviceTestId = _deviceInfo.TestId };
                    }
                }

                OnConnectionStatusChanged?.Invoke(this, new ConnectionStatusEventArgs { Connected = _isConnected });
                _logger.Log(LogLevel.Trace, Subsystem.DeviceSerialPort, $"Connected to device: {_deviceInfo.Id}. Active Test Id: {_deviceInfo.TestId}");
                return _isConnected;
            }
            catch (UnauthorizedAccessException exception)
            {
                _logger.LogException(Subsystem.DeviceSerialPort, exception);
                throw new ComPortAccessDeniedException(exception.Message, _port.PortName);
            }
            catch (ComPortException)
            {
                throw;
            }
            catch (Exception e)
            {
                throw new DeviceCommunicationException("Error during communication with device on " + _port.PortName + "! Unable to download data, please try later.", e);
            }
            finally
            {
                // Runs on every exit path, success or failure, so the port is left closed after
                // Connect.
                if (_port.IsOpen)
                {
                    _port.Close();
                }
            }
        }

        /// <summary>
        /// Sends nothing to the device; it only clears the flag, stores a disconnected clone of the
        /// snapshot and notifies listeners.
        /// </summary>
        public void Disconnect()
        {
            _isConnected = false;
            _deviceInfo = RS2DeviceInfo.CloneDisconnect(_deviceInfo);
            OnConnectionStatusChanged?.Invoke(this, new ConnectionStatusEventArgs { Connected = _isConnected });
        }

        /// <summary>
        /// Builds the snapshot from the connect and status replies. The device id combines the
        /// device type mapped from the model with the serial, and the device clock is read as Unix
        /// seconds.
        /// </summary>
        private IDevice GetDevicInfo(ConnectResponse connectResponse, StatusResponse status)
        {
            var deviceType = new Mapping.DeviceModelToDeviceTypeConverter().Convert(connectResponse.Model, DeviceType.RS2, null);
            var id = new DeviceId(deviceType, connectResponse.Serial.ToString());
            var utcDateTime = DateTimeOffset.FromUnixTimeSeconds((long) connectResponse.Timestamp);
            string testId = null;
            int dataRecordCount = 0;
            long testTimestamp = 0;
            // A test id is produced only if the active test id exists and both its serial and
            // timestamp are non-zero, in the form "serial-timestamp". Example: serial 42 and
            // timestamp 1000 give "42-1000". Otherwise the test id stays null and the record count
            // and timestamp stay 0.
            if (connectResponse.ActiveTestId != null && connectResponse.ActiveTestId.TestSerial != 0 && connectResponse.ActiveTestId.TestTimestamp != 0)
            {
                testId = connectResponse.ActiveTestId.TestSerial + "-" + connectResponse.ActiveTestId.TestTimestamp;
                testTimestamp = (long) connectResponse.ActiveTestId.TestTimestamp;
                dataRecordCount = connectResponse.DataRecordCount;
            }

            // Indicators are only read from the status flags while a test is active. The second
            // argument is true when the save-error flag is absent.
            var indicators = testId == null
                ? new DeviceIndicators()
                : new DeviceIndicators(
                    status.Status.HasFlag(SystemStatus.SdCardNotFormated),
                    !status.Status.HasFlag(SystemStatus.SdCardSaveError));

            var statusInt = GetStatus(status.Status);

            // The time zone is always reported as UTC because the device clock is taken as Unix
            // seconds.
            return new RS2DeviceInfo(
                id,
                indicators, statusInt,
                dataRecordCount, !string.IsNullOrEmpty(testId),
                testId, (ulong) testTimestamp, utcDateTime,
                TimeZoneInfo.Utc.Id,
                connectResponse.QcCount,
                true, status.Status.HasFlag(SystemStatus.QcPassed));
        }

        /// <summary>
        /// Maps status flags to a single number by priority, and the first matching flag wins.
        /// Example: BatteryRestart together with SdCardSaveError returns 25; no listed flag returns
        /// 0.
        /// </summary>
        private int GetStatus(SystemStatus status)
        {
            if (status.HasFlag(SystemStatus.EEPROMCheckFailed)) return 10;
            if (status.HasFlag(SystemStatus.BatteryRestart)) return 25;
            if (status.HasFlag(SystemStatus.ExternalPowerRemoveduring)) return 50;
            if (status.HasFlag(SystemStatus.PowerOffByuser)) return 75;
            return status.HasFlag(SystemStatus.SdCardSaveError) ? 100 : 0;
        }

        public IDevice GetDeviceInfo()
        {
            return _deviceInfo;
        }

        /// <summary>
        /// Starts a test on the device, stores the returned id on the caller's details, then reads
        /// the device's result data into ActiveTest before raising OnActiveTestChanged.
        /// </summary>
        public async Task<string> Start(TestDetails testDetails, int delay, int duration)
        {
            _logger.Log(LogLevel.Trace, Subsystem.DeviceSerialPort, "Start test request:");
            string testId = await Start(delay, duration);
            testDetails.DeviceTestId = testId;
            await CreateActiveTest(testDetails);

            OnActiveTestChanged?.Invoke(this, new ActiveTestEventArgs { TestId = testId, Completed = false });
            _logger.Log(LogLevel.Trace, Subsystem.DeviceSerialPort, "Test " + testId + " has been created.");

            return testId;
        }

        /// <summary>
        /// Refuses to start when the device is already full, via CheckCountOfTests, then sends the
        /// start command after the usual pause.
        /// </summary>
        private async Task<string> Start(int delay, int duration)
        {
            var cts = new CancellationToken();


            _logger.Trace(Subsystem.DeviceSerialPort, "Start test request:");

            await CheckCountOfTests(cts);
            await Task.Delay(TimeSpan.FromMilliseconds(PAUSE_BETWEEN_REQUEST), cts);

            // Start Test      
            var startRequest = _protocolFactory.GetStartTestRequest((byte) delay, (ushort) duration);
            MemoryStream outStream = await _commandSender.SendRequest(startRequest, null, cts, null, _handshakeReadTimeSpan);
            var response = _protocolFactory.ParseStartedResponse(outStream);
            var testId = GetTestId(response.TestId);
            // The snapshot must carry the new test id before CreateActiveTest runs, because that
            // method builds its request from _deviceInfo.TestId.
            _deviceInfo = RS2DeviceInfo.Clone(_deviceInfo, true, testId);
            return testId;
        }

        /// <summary>
        /// Produces the "serial-timestamp" string that GetSerialFromTestId and
        /// GetTimestampFromTestId split apart again.
        /// </summary>
        private static string GetTestId(TestId testId)
        {
            return testId.TestSerial + "-" + testId.TestTimestamp;
        }

        /// <summary>
        /// Stops the running test and requires an acknowledgement. It then reads the final result
        /// for the snapshot's test id and moves the test from ActiveTest into CompletedTests.
        /// ActiveTest must already be set by Connect or Start, because its Id is read below.
        /// </summary>
        public async Task Stop()
        {
            var cts = new CancellationToken();

            // Test Result
            _logger.Log(LogLevel.Trace, Subsystem.DeviceSerialPort, "Send stop request.");
            var stopRequest = _protocolFactory.GetStopTestRequest();
            MemoryStream outStream = await _commandSender.SendRequest(stopRequest, null, cts, null, _handshakeReadTimeSpan);
            var response = _protocolFactory.ParseCommandAckResponse(outStream);
            if (response == null)
            {
                throw new DeviceCommunicationException("There is an error answer on Stop request");
            }

            await Task.Delay(TimeSpan.FromMilliseconds(PAUSE_BETWEEN_REQUEST), cts);

            var testResultRequest = _protocolFactory.GetTestResultRequest(GetSerialFromTestId(_deviceInfo.TestId), GetTimestampFromTestId(_deviceInfo.TestId));
            MemoryStream responseResult = await _commandSender.SendRequest(testResultRequest, cts);
            CheckCancellationAndThrowIfNeed(cts);

            // The result is parsed on top of ActiveTest, so the fields already loaded for the
            // active test are the starting point.
            var testDetails = _protocolFactory.ParseTestResult(responseResult, ActiveTest);
            CheckCancellationAndThrowIfNeed(cts);

            // Clears the in-progress flag and test id in the snapshot before listeners hear about
            // completion.
            _deviceInfo = RS2DeviceInfo.Clone(_deviceInfo, false, null);

            string testId = ActiveTest.Id.Uid;
            ActiveTest = null;
            OnActiveTestChanged?.Invoke(this, new ActiveTestEventArgs { TestId = testId, Completed = true });

            // A freshly stopped test has not been synchronized yet; it is marked completed and
            // unsynchronized.
            testDetails.IsSynchronized = false;
            testDetails.IsCompleted = true;

            // CompletedTests stays null until the first Stop or GetCompletedTest, so it is created
            // lazily here.
            if (CompletedTests == null)
            {
                CompletedTests = new List<TestDetails>();
            }
            CompletedTests.Add(testDetails);
            _logger.Log(LogLevel.Trace, Subsystem.DeviceSerialPort, "Test has been stopped. TestId: " + testId);
        }

        /// <summary>
        /// After the device acknowledges the reset, the local QC counter is set to 0 directly
        /// rather than read back from the device.
        /// </summary>
        public async Task ResetQC()
        {
            _logger.Log(LogLevel.Trace, Subsystem.DeviceSerialPort, "Send Reset QC request.");
            var cts = new CancellationToken();

            var qcRequest = _protocolFactory.GetQcRequest();
            MemoryStream outStream = await _commandSender.SendRequest(qcRequest, null, cts, null, _handshakeReadTimeSpan);
            var response = _protocolFactory.ParseCommandAckResponse(outStream);
            if (response == null)
            {
                throw new DeviceCommunicationException("There is an error answer on Reset QC request");
            }
            _deviceInfo = RS2DeviceInfo.CloneQc(_deviceInfo, 0);
            _logger.Log(LogLevel.Trace, Subsystem.DeviceSerialPort, "QC counter has been reset.");
        }

        /// <summary>
        /// Returns the tests stored on the device, minus the currently active one. A stored test is
        /// excluded only when both its serial and its timestamp equal the active test's. The result
        /// is materialized into a list.
        /// </summary>
        private async Task<IEnumerable<TestId>> GetTestList()
        {
            var cts = new CancellationToken();

            var testListRequest = _protocolFactory.GetTestListRequest();
            MemoryStream outStream = await _commandSender.SendRequest(testListRequest, null, cts, null, _handshakeReadTimeSpan);
            var response = _protocolFactory.ParseTestListResponse(outStream);
            if (response == null)
            {
                throw new DeviceCommunicationException("There is an error answer on Get test list request");
            }

            var activeTestId = ActiveTest == null ? null : new TestId
            {
                TestSerial = GetSerialFromTestId(ActiveTest.DeviceTestId),
                TestTimestamp = GetTimestampFromTestId(ActiveTest.DeviceTestId)
            };
            return response.TestIds.Where(t => activeTestId == null || (t.TestSerial != activeTestId.TestSerial || t.TestTimestamp != activeTestId.TestTimestamp)).ToList();
        }

        /// <summary>
        /// Does nothing unless the device is connected and a test is running. Otherwise it streams
        /// the active test's result into the caller's stream, reporting progress and using
        /// readTimeout for the read.
        /// </summary>
        public async Task DownloadRawData(CancellationToken cts, MemoryStream outStream, TimeSpan initTimeout, TimeSpan readTimeout, Action<int> progressAction = null)
        {

            if (!(IsConnected && TestInProgress))
                return;

            var testResultRequest = _protocolFactory.GetTestResultRequest(GetSerialFromTestId(_deviceInfo.TestId), GetTimestampFromTestId(_deviceInfo.TestId));
            
            await _commandSender.SendRequest(testResultRequest, outStream, cts , progressAction, readTimeout);
        }

        /// <summary>
        /// Downloads every stored test except the active one. Server-side details for all ids are
        /// fetched in one bundle and then merged with each test's result read from the device, one
        /// request at a time.
        /// </summary>
        public async Task<IList<TestDetails>> GetCompletedTest(CancellationToken cts, Action<DownloadDataProgress> progressCallback)
        {
            var completed = await GetTestList();
            if (completed.Count() > 0)
            {
                _logger.Log(LogLevel.Trace, Subsystem.DeviceSerialPort, "Try to load tests:");
                foreach (var test in completed)
                {
                    _logger.Log(LogLevel.Trace, Subsystem.DeviceSerialPort, $"{test.TestSerial}-{test.TestTimestamp}");
                }
            }
            else
            {
                _logger.Log(LogLevel.Trace, Subsystem.DeviceSerialPort, "There are no completed tests.");
            }

            var testCount = completed.Count();
            // Integer percentage per test. Example: 3 tests give 33, so the last progress report
            // is 99. With 0 tests the divisor becomes 1 and the loop never reports.
            var progressBarUnit = 100 / (testCount > 0 ? testCount : 1);

            IDictionary<string, TestDetails> loadTestDetailesBundle;

            try
            {
                _logger.Log(LogLevel.Verbose, Subsystem.DeviceSerialPort, "Server is available");
                loadTestDetailesBundle = await _syncController.LoadTestDetailsBundle(_deviceInfo.Id, completed.Select(test => GetTestId(test)).ToList());
            }
            catch (Exception exception)
            {
                _logger.LogException(Subsystem.DeviceSerialPort, exception);

                loadTestDetailesBundle = new ConcurrentDictionary<string, TestDetails>();
                foreach (var completedTestId in completed)
                {
                    var testId = GetTestId(completedTestId);
                    loadTestDetailesBundle[testId] = new TestDetails
                    {
                        Uid = testId,
                        DeviceId = _deviceInfo.Id,
                        DeviceTestId = testId
                    };
                }
            }

            progressCallback?.Invoke(new DownloadDataProgress(1, $"Total count of test is {testCount}."));
            var testDetailses = new List<TestDetails>();
            int i = 1;
            // Tests are processed in the reverse of the device's list order; a test with no entry
            // in the bundle is skipped and not counted.
            foreach (var test in completed.Reverse())
            {
                if (!loadTestDetailesBundle.TryGetValue(GetTestId(test), out var testDetails))
                {
                    _logger.Log(LogLevel.Exception, Subsystem.DeviceSerialPort, "No test detailed in downloaded test");
                    continue;
                }
                // Cancellation is checked before and after the pause, the request and the parse,
                // so a cancel stops the download between steps.
                CheckCancellationAndThrowIfNeed(cts);
                await Task.Delay(TimeSpan.FromMilliseconds(PAUSE_BETWEEN_REQUEST), cts);
                CheckCancellationAndThrowIfNeed(cts);
                var testResultRequest = _protocolFactory.GetTestResultRequest(test.TestSerial, test.TestTimestamp);
                MemoryStream response = await _commandSender.SendRequest(testResultRequest, cts);
                CheckCancellationAndThrowIfNeed(cts);

                testDetails = _protocolFactory.ParseTestResult(response, testDetails);
                CheckCancellationAndThrowIfNeed(cts);

                // IsSynchronized takes the completion state that came with the loaded details
                // before IsCompleted is forced to true for every downloaded test.
                testDetails.IsSynchronized = testDetails.IsCompleted;
                testDetails.IsCompleted = true;
                testDetailses.Add(testDetails);
                progressCallback?.Invoke(new DownloadDataProgress(progressBarUnit * i, $"{i} tests have been loaded from {testCount}."));
                i++;
                testDetails = null;
            }
            _logger.Log(LogLevel.Trace, Subsystem.DeviceSerialPort, "Completed test has been uploaded from device.");
            // Replaces the whole cached list, so completed tests held only locally before this
            // call are dropped.
            CompletedTests = testDetailses;
            return testDetailses;
        }

        /// <summary>
        /// Writes a debug line and then throws OperationCanceledException, but only when
        /// cancellation has been requested.
        /// </summary>
        private void CheckCancellationAndThrowIfNeed(CancellationToken cts)
        {
            if (cts.IsCancellationRequested)
            {
                Debug.WriteLine("DownloadRawData: Load completed test is cancelled! " + _port.PortName + "!");
                cts.ThrowIfCancellationRequested();
            }
        }

        /// <summary>
        /// Null until Stop or GetCompletedTest populates it; DeleteTest tolerates null.
        /// </summary>
        public IList<TestDetails> CompletedTests { get; private set; }

        public TestDetails ActiveTest { get; set; }

        /// <summary>
        /// Sends the time as Unix seconds and throws if no acknowledgement is parsed; the
        /// snapshot's clock is not updated.
        /// </summary>
        public async Task SetClock(DateTimeOffset dateTime)
        {
            var cts = new CancellationToken();

            var setClockRequest = _protocolFactory.SetClockRequest(dateTime.ToUnixTimeSeconds());
            MemoryStream outStream = await _commandSender.SendRequest(setClockRequest, null, cts, null, _handshakeReadTimeSpan);
            var response = _protocolFactory.ParseCommandAckResponse(outStream);
            if (response == null)
            {
                throw new DeviceCommunicationException("There is an error answer on Get test list request");
            }
        }

        /// <summary>
        /// Deletes the test on the device first. Only after an acknowledgement does it remove the
        /// first local entry with the same device test id, raising OnCompletedTestChanged once; if
        /// nothing matches, no event fires.
        /// </summary>
        public async Task DeleteTest(string deviceTestId)
        {
            _logger.Log(LogLevel.Trace, Subsystem.DeviceSerialPort, "Send delete test request. TestId: " + deviceTestId);
            var cts = new CancellationToken();

            var deleteTestRequest = _protocolFactory.DeleteTestResult(GetSerialFromTestId(deviceTestId), GetTimestampFromTestId(deviceTestId));
            MemoryStream outStream = await _commandSender.SendRequest(deleteTestRequest, null, cts, null, _handshakeReadTimeSpan);
            var response = _protocolFactory.ParseCommandAckResponse(outStream);
            if (response == null)
            {
                throw new DeviceCommunicationException("There is an error answer on Get test list request");
            }

            for (int i = 0; CompletedTests != null && i < CompletedTests.Count; i++)
            {
                if (CompletedTests[i].DeviceTestId.Equals(deviceTestId))
                {
                    CompletedTests.RemoveAt(i);
                    OnCompletedTestChanged?.Invoke(this, new EventArgs());
                    break;
                }
            }
            _logger.Log(LogLevel.Trace, Subsystem.DeviceSerialPort, "Test " + deviceTestId + " has been deleted.");
        }

        #endregion

        #region IActiveDeviceController interface

        /// <summary>
        /// Counts every test the device reports, including an active one. Reaching the limit
        /// throws. Example: with a limit of 10, a device holding 10 tests is refused.
        /// </summary>
        public async Task CheckCountOfTests(CancellationToken cts)
        {
            _logger.Trace(Subsystem.DeviceSerialPort, "Check count of test:");
            var testLitsRequest = _protocolFactory.GetTestListRequest();
            MemoryStream testListStream = await _commandSender.SendRequest(testLitsRequest, null, cts, null, _handshakeReadTimeSpan);
            var testListResponse = _protocolFactory.ParseTestListResponse(testListStream);
            if (testListResponse.TestIds.Count >= TESTS_MAX_COUNT)
            {
                throw new RS2OverlimitTestsException(testListResponse.TestIds.Count);
            }
        }

        /// <summary>
        /// True while the counter is below limit minus one. Example: with a limit of 5, counters 0
        /// to 3 pass and 4 fails.
        /// </summary>
        public bool CheckQCCounter()
        {
            return _deviceInfo.QCCounter < QC_COUNTER_LIMIT - 1;
        }

        /// <summary>
        /// Loads the device's result data into the given details and stores them as ActiveTest. The
        /// request uses _deviceInfo.TestId rather than the details' own id, so the snapshot must
        /// already name the test. It returns true whenever no exception is thrown.
        /// </summary>
        public async Task<bool> CreateActiveTest(TestDetails testDetails)
        {
            var cts = new CancellationToken();

            await Task.Delay(TimeSpan.FromMilliseconds(PAUSE_BETWEEN_REQUEST), cts);
            // Uid is aligned with the device's test id before parsing, so the parsed details are
            // keyed by the device id.
            testDetails.Uid = testDetails.DeviceTestId;
            var testResultRequest = _protocolFactory.GetTestResultRequest(GetSerialFromTestId(_deviceInfo.TestId), GetTimestampFromTestId(_deviceInfo.TestId));
            MemoryStream response = await _commandSender.SendRequest(testResultRequest, cts);
            CheckCancellationAndThrowIfNeed(cts);

            testDetails = _protocolFactory.ParseTestResult(response, testDetails);

            ActiveTest = testDetails;
            return true;
        }

        #endregion

        /// <summary>
        /// These properties expose the current snapshot, so they change whenever _deviceInfo is
        /// replaced.
        /// </summary>
        public DeviceId Id => _deviceInfo.Id;
        public DeviceIndicators Indicators => _deviceInfo.Indicators;
        public int BatteryLevel => _deviceInfo.BatteryLevel;
        public int HoursRecorded => _deviceInfo.HoursRecorded;
        public bool TestInProgress => _deviceInfo.TestInProgress;
        public string TestId => _deviceInfo.TestId;
        public ulong TestTimestamp => _deviceInfo.TestTimestamp;
        public DateTimeOffset DeviceUtcDateTime => _deviceInfo.DeviceUtcDateTime;
        public string DeviceTimeZone => _deviceInfo.DeviceTimeZone;
        public int QCCounter => _deviceInfo.QCCounter;
        public bool IsBatteryCharing => _deviceInfo.IsBatteryCharing;

        public bool Handshaked
        {
            get
            {

                return _deviceInfo.Handshaked;
            }

        }
        #region Private 
        /// <summary>
        /// Splits "serial-timestamp" and parses the first part. A value that does not parse as a
        /// ushort, for example one above 65535, yields 0.
        /// </summary>
        private ushort GetSerialFromTestId(string testId)
        {
            var parts = testId.Split('-');
            ushort serial = 0;
            ushort.TryParse(parts[0], out serial);
            return serial;
        }
        /// <summary>
        /// Parses the part after the first '-' as an unsigned timestamp, giving 0 if it does not
        /// parse. Example: "42-1000" yields 1000.
        /// </summary>
        private ulong GetTimestampFromTestId(string testId)
        {
            var parts = testId.Split('-');
            ulong timestamp = 0;
            ulong.TryParse(parts[1], out timestamp);
            return timestamp;
        }

        #endregion
    }
}
