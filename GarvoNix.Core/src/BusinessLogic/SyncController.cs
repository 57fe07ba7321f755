/*
 * Synchronises locally recorded tests with a web API and loads test details back from the server,
 * merged with local raw results. A test is read either through an active device's test controller,
 * resolved with the service locator, or from the base class's storage. Each test is pushed in two
 * steps: its details are created or updated on the server, which yields an external id, and then
 * its raw results are uploaded against that id. RS2 devices take their own path, which reuses a
 * server record found by device and device test id and then drops the local test, while other
 * devices save the updated details back to storage. Batch sync checks service health, starts one
 * task per waiting test, waits for them all and broadcasts a messenger notification when anything
 * synced or failed.
 */
using GalaSoft.MvvmLight.Messaging;
using CommonServiceLocator;
using Spruce.BusinessLayer;
using Spruce.BusinessLayer.Interfaces;
using Spruce.BusinessLayer.Model.Exceptions;
using Spruce.DataLayer;
using GarvoNix.BusinessLayer.Interfaces;
using GarvoNix.Core.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace GarvoNix.Core.BusinessLogic
{
    public class SyncController : TestDetailsControllerBase, ISyncController
    {
        private readonly IWebsiteApi _webApi;

        public SyncController(ITestResultsStorage storage, IWebsiteApi webApi, ILogger logger) : base(storage, logger)
        {
            _webApi = webApi;
            // The storage's waiting-count event is subscribed here and relayed as this
            // controller's own event.
            _storage.OnTotalWaitingSynchronizationChanged += StorageOnOnTotalWaitingSynchronizationChanged;
        }

        private void StorageOnOnTotalWaitingSynchronizationChanged(object sender, EventArgs e)
        {
            // The sender is replaced by this controller, so subscribers see the controller rather
            // than the storage.
            OnWaitingSyncCountChanged?.Invoke(this, e);
        }

        public bool CanSync(TestDetails testDetails)
        {
            // RS2 tests always pass this check; other devices pass only when results exist and are
            // not yet synchronised, and SendTestDetails throws when the check fails.
            return testDetails.Id.Device.Type.IsRS2() || 
                (testDetails.HasTestResults && !testDetails.IsSynchronized);
        }

        public async Task<SyncResult> SendHaveAlreadyTriedToSendTests()
        {
            // Passing true limits the batch to waiting tests from RS2 devices.
            return await SyncTests(true);
        }

        public async Task<TestDetails> SyncWholeTestAsync(TestId id)
        {
            if (id.Device.Type.IsRS2())
            {
                return await SyncWholeRS2TestSync(id);
            }
            _logger.Log(LogLevel.Info, Subsystem.Test_synchronisation, $"Try sync old device test {id}");

            var testDetails = GetTestDetails(id);
            // Details go first so that ExtId is set before the results upload, which is keyed by
            // it.
            testDetails = await SendTestDetails(testDetails);
            if (testDetails.RawResults != null)
            {
                // The completion flag is sent as true when either IsCompleted or HasTestResults is
                // set.
                var responseDto = await _webApi.UploadTestResults(
                    testDetails.ExtId, 
                    testDetails.RawResults, 
                    testDetails.IsCompleted || testDetails.HasTestResults,
                    testDetails.End?.UtcDateTime
                );
                testDetails.ServerPhotoCount = testDetails.PhotosBase64?.Count ?? 0;
                testDetails.IsSynchronized = true;
                // The server's completion state replaces the local value before saving, so the
                // stored copy matches the server.
                testDetails.IsCompleted = responseDto.IsCompleted;
                _storage.SaveDetails(id.Device, testDetails);
            }
            _logger.Log(LogLevel.Info, Subsystem.Test_synchronisation, $"Test {id} has been synced.");
            return testDetails;
        }

        private async Task<TestDetails> SyncWholeRS2TestSync(TestId id)
        {
            _logger.Log(LogLevel.Info, Subsystem.Test_synchronisation, $"Try sync alpha device test {id}");

            var testDetails = GetTestDetails(id);
            if (testDetails == null) throw new BusinessLayerException();
            TestDetails serverTestDetails;
            // Without an external id, the server is searched by device and device test id, and the
            // details are uploaded as a new record only when nothing is found; in that case the
            // local object also serves as the server copy.
            if (testDetails.ExtId == null)
            {
                serverTestDetails = await _webApi.SearchByDeviceAndTestId(testDetails.DeviceId, testDetails.DeviceTestId);
                if (serverTestDetails == null)
                {
                    testDetails.ExtId = await _webApi.UploadTestDetails(testDetails);
                    serverTestDetails = testDetails;
                }
            }
            else
            {
                serverTestDetails = testDetails;
            }

            // Results are uploaded against the server record's ExtId, which may come from the
            // search rather than from the local details.
            if (testDetails.RawResults != null && serverTestDetails != null)
            {
                var responseDto = await _webApi.UploadTestResults(
                    serverTestDetails.ExtId, 
                    testDetails.RawResults, 
                    testDetails.IsCompleted,
                    testDetails.End?.UtcDateTime
                );
                serverTestDetails.ServerPhotoCount = testDetails.PhotosBase64?.Count ?? 0;
            }
            serverTestDetails.IsSynchronized = true;
            // Unlike the non-RS2 path, the local test is dropped from storage rather than saved,
            // and the server copy marked as synchronised is returned.
            _storage.DropTest(testDetails.Id);
            _logger.Log(LogLevel.Info, Subsystem.Test_synchronisation, $"Test {id} has been synced.");
            return serverTestDetails;
        }

        public async Task<TestDetails> SyncTestResultAsync(TestId id)
        {
            _logger.Log(LogLevel.Info, Subsystem.Test_synchronisation, $"Try sync alpha device result {id}");
            var testDetails = GetTestDetails(id);
            // The server is searched only when the device test id is known and no external id has
            // been assigned yet; a found id is applied with SetExtId.
            if (!string.IsNullOrEmpty(testDetails.DeviceTestId) && string.IsNullOrEmpty(testDetails.ExtId))
            {
                var existingTestDetails = await _webApi.SearchByDeviceAndTestId(testDetails.Id.Device, testDetails.DeviceTestId);
                if (!string.IsNullOrWhiteSpace(existingTestDetails?.ExtId))
                {
                    SetExtId(existingTestDetails.ExtId, testDetails);
                }
            }

            // Only results are sent here, not details; the server's completion flag replaces the
            // local one and nothing is written to storage.
            if (testDetails.RawResults != null)
            {
                var responseDto = await _webApi.UploadTestResults(
                    testDetails.ExtId, 
                    testDetails.RawResults, 
                    testDetails.IsCompleted,
                    testDetails.End?.UtcDateTime
                );
                testDetails.ServerPhotoCount = testDetails.PhotosBase64?.Count ?? 0;
                testDetails.IsSynchronized = true;
                testDetails.IsCompleted = responseDto.IsCompleted;
            }
            _logger.Log(LogLevel.Info, Subsystem.Test_synchronisation, $"Test result of test {id} has been synced.");
            return testDetails;
        }

        public async Task<TestDetails> SyncTestDetailsAsync(TestId id)
        {
            _logger.Log(LogLevel.Info, Subsystem.Test_synchronisation, $"Try sync alpha device test details {id}");
            var testDetails = GetTestDetails(id);
            if (testDetails.Id.Device.IsActive)
            {
                // On an active device, a completed test is sent only when both Address1 and
                // CustomerName are set, while an unfinished test is always sent; for example, a
                // completed test with a null CustomerName is returned unchanged.
                if (!testDetails.IsCompleted || (testDetails.Address1 != null && testDetails.CustomerName != null))
                {
                    testDetails = await SendTestDetails(testDetails);
                }
            }
            else
            {
                testDetails = await SendTestDetails(testDetails);
            }
            _logger.Log(LogLevel.Info, Subsystem.Test_synchronisation, $"Test details {id} has been synced.");
            return testDetails;
        }

        public async Task<TestDetails> SendTestToServer(TestId id)
        {
            _logger.Log(LogLevel.Info, Subsystem.Test_synchronisation, $"Try sync old device test {id}");

            var testDetails = GetTestDetails(id);
            testDetails = await SendTestDetails(testDetails);
            if (testDetails.RawResults != null)
            {
                // For non-RS2 devices, HasTestResults is folded into IsCompleted on the object
                // itself before upload; none of the changes below are saved to storage.
                if (!testDetails.Id.Device.Type.IsRS2())
                {
                    testDetails.IsCompleted = testDetails.IsCompleted || testDetails.HasTestResults;
                }
                var responseDto = await _webApi.UploadTestResults(
                    testDetails.ExtId, 
                    testDetails.RawResults, 
                    testDetails.IsCompleted,
                    testDetails.End?.UtcDateTime
                );
                testDetails.ServerPhotoCount = testDetails.PhotosBase64?.Count ?? 0;
                testDetails.IsSynchronized = true;
                testDetails.IsCompleted = responseDto.IsCompleted;
            }
            _logger.Log(LogLevel.Info, Subsystem.Test_synchronisation, $"Test {id} has been synced.");
            return testDetails;
        }

        public void StoreInLocal(TestId id)
        {
            var testDetails = GetTestDetails(id);
            // For an active device, this writes the copy obtained from its test controller into
            // storage.
            _storage.SaveDetails(id.Device, testDetails);
        }

        private async Task<TestDetails> SendTestDetails(TestDetails testDetails)
        {
            if (!CanSync(testDetails))
            {
                throw new BusinessAssertionException("Sync is not allowed for the current details state");
            }

            // Looking up an existing server record by device test id lets a test the server
            // already holds take that record's id, so it is updated rather than uploaded again.
            if (!string.IsNullOrEmpty(testDetails.DeviceTestId) && string.IsNullOrEmpty(testDetails.ExtId))
            {
                var existingTestDetails = await _webApi.SearchByDeviceAndTestId(testDetails.Id.Device, testDetails.DeviceTestId);
                if (!string.IsNullOrWhiteSpace(existingTestDetails?.ExtId))
                {
                    testDetails.ExtId = existingTestDetails.ExtId;
                    // Details of active devices are not written to storage at this point.
                    if (!testDetails.Id.Device.IsActive)
                    {
                        _storage.SaveDetails(testDetails.DeviceId, testDetails);
                    }
                }
            }
            
            // A missing ExtId means a new server record is created and its returned id is kept;
            // otherwise the existing record is updated.
            if (testDetails.ExtId == null)
            {
                testDetails.ExtId = await _webApi.UploadTestDetails(testDetails);
                if (!testDetails.Id.Device.IsActive)
                {
                    _storage.SaveDetails(testDetails.DeviceId, testDetails);
                }
            }
            else
            {
                await _webApi.UpdateTestDetails(testDetails);
            }
            return testDetails;
        }

        public event EventHandler OnWaitingSyncCountChanged;

        public int CountUnsynchronizedTestDetails()
        {
            return _storage.TotalWaitingSynchronization();
        }

        public int CountHaveAlreadyTriedToSyncTestDetails()
        {
            return _storage.HaveAlreadyTriedToSyncTests();
        }

        public async Task<SyncResult> SyncAllTests()
        {
            return await SyncTests(false);
        }

        private async Task<SyncResult> SyncTests(bool onlyHaveAlreadyTriedToSync)
        {
            var tasks = new List<Task<TestDetails>>();
            // A default token cannot be cancelled, so every started task runs to completion.
            var cancellationToken = new CancellationToken();

            var isHealty = await _webApi.IsHealthy();
            // When the service is unhealthy, the method returns success false, count zero and the
            // third flag true, without reading storage or sending a notification.
            if (!isHealty) return new SyncResult(false, 0, true);

            bool hasErrors = false;
            var waitingTests = _storage.FindWaitingSynchronization();
            if (onlyHaveAlreadyTriedToSync) waitingTests = waitingTests.Where(t => t.Device.Type.IsRS2());
            foreach (TestId tid in waitingTests)
            {
                // Each test gets its own task that blocks on the async sync; a failure is logged
                // and rethrown, so the task ends faulted.
                var syncTask = new Task<TestDetails>((x) => {
                    try
                    {
                        return SyncWholeTestAsync(tid).Result;
                    }
                    catch (Exception e)
                    {
                        _logger.Log(LogLevel.Error, Subsystem.Test_synchronisation, "Synchronization error " + e.Message);
                        throw;
                    }
                }, cancellationToken);
                tasks.Add(syncTask);
                syncTask.Start();
            }
            
            try
            {
                // WhenAll waits for every task and throws if any of them faulted, which sets
                // hasErrors.
                await Task.WhenAll(tasks.ToArray());
            }
            catch (Exception)
            {
                hasErrors = true;
            }
            // For example, 5 waiting tests with 2 failures produce SyncResult(false, 3, false).
            var count = tasks.Where(t => !t.IsFaulted).Count();
            SyncResult result = new SyncResult(!hasErrors, count, false);

            // The notification is skipped only when there were no errors and nothing was synced,
            // such as an empty waiting list.
            if (hasErrors || count > 0)
            {
                Messenger.Default.Send(new NotificationMessage<SyncResult>(result, "Sync ended"));
            }
            return result;
        }

        public async Task<bool> IsServiceAvailable()
        {
            return await _webApi.IsHealthy();
        }

        public new TestDetails GetTestDetails(TestId id)
        {
            // An active device's test is read through an ActiveTestController built around the
            // device returned by IDevicesController; null is returned when the device or its
            // details are not found.
            if (id.Device.IsActive)
            {
                var devicesController = ServiceLocator.Current.GetInstance<IDevicesController>();
                var activeDevice = devicesController.GetActiveDevice(id.Device);
                if (activeDevice != null)
                {
                    var testController = new ActiveTestController(activeDevice);
                    var testDetails = testController.GetTestDetails(id);
                    if (testDetails != null)
                    {
                        return testDetails;
                    }
                }
                return null;
            }
            else
                return base.GetTestDetails(id);
        }

        public async Task<IDictionary<string, TestDetails>> LoadTestDetailsBundle(DeviceId deviceId, List<string> testIds)
        {
            // One download fetches all requested ids, and the bundle is then looked up by test id.
            var serverTestDetailsBundle = await _webApi.DownloadBundleTestDetails(deviceId.Serial, testIds);
            var results = new Dictionary<string, TestDetails>();

            foreach (var testId in testIds)
            {
                var localTestDetails = _storage.GetDetailsByDeviceTestId(deviceId, testId);
                try
                {
                    // When a local copy exists, the server entry is used with the local raw
                    // results attached; when it does not, the server entry is used only if it has
                    // an ExtId. Any other case falls through to a placeholder.
                    if (localTestDetails != null)
                    {
                        TestDetails testDetails;
                        if (serverTestDetailsBundle.TryGetValue(testId, out testDetails))
                        {
                            testDetails.DeviceId = deviceId;
                            testDetails.Uid = testId;
                            testDetails.RawResults = localTestDetails.RawResults;
                            results[testId] = testDetails;
                            continue;
                        }
                    }
                    else
                    {
                        TestDetails testDetails;
                        serverTestDetailsBundle.TryGetValue(testId, out testDetails);
                        if(testDetails?.ExtId != null)
                        {
                            testDetails.Uid = testId;
                            testDetails.DeviceId = deviceId;
                            results[testId] = testDetails;
                            continue;
                        }
                    }
                    // The placeholder carries only the test id, as both Uid and DeviceTestId, plus
                    // the device id.
                    results[testId] = new TestDetails() { Uid = testId, DeviceId = deviceId, DeviceTestId = testId };
                }
                catch (Exception exception)
                {
                    // A failing id is logged and left out of the result.
                    _logger.LogException(Subsystem.Network, exception);
                }
            }
            return results;
        }

        public async Task<TestDetails> LoadTestDetails(DeviceId deviceId, string testId)
        {
            // The storage read is outside the try, so its exceptions propagate, while network
            // failures are logged and end in the placeholder below.
            var localTestDetails = _storage.GetDetailsByDeviceTestId(deviceId, testId);
            try {
                if (localTestDetails != null)
                {
                    // A local copy without an ExtId is never downloaded and ends in the
                    // placeholder.
                    if(localTestDetails.ExtId != null)
                    {
                        var testDetails = await _webApi.DownloadTestDetails(localTestDetails.ExtId);
                        if (testDetails != null)
                        {
                            testDetails.DeviceId = deviceId;
                            testDetails.Uid = testId;
                            testDetails.RawResults = localTestDetails.RawResults;
                            return testDetails;
                        }
                    }
                }
                else
                {
                    var details = await _webApi.SearchByDeviceAndTestId(deviceId, testId);
                    if (details?.ExtId != null)
                    {
                        details.Uid = testId;
                        details.DeviceId = deviceId;
                        return details;
                    }
                }
            }
            catch (Exception exception)
            {
                _logger.LogException(Subsystem.Network, exception);
            }
            return new TestDetails() { Uid = testId, DeviceId = deviceId, DeviceTestId = testId };
        }
    }
}
