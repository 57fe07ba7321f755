/*
 * Declares two contracts: ITestController for work on whole tests, including downloads from
 * monitors, and ITestResultsStorage for the rows kept on this computer, which
 * TestResultsLocalStorage implements. Downloads take a CancellationToken, report through a
 * progress callback and return the resulting TestDetails. Tests are addressed by TestId, or by a
 * device together with the monitor's own test id.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Spruce.BusinessLayer.Interfaces
{
    /// <summary>
    /// The tests of the monitors: kept locally, downloaded from the monitors, completed, dropped.
    /// </summary>
    public interface ITestController
    {
        /// <summary>
        /// A passive monitor is read through a serial port that the caller names, while the
        /// active-device download below takes no port.
        /// </summary>
        Task<TestDetails> DownloadDataFromPassiveDeviceAsync(CancellationToken ct, TestId id, string port,
            Action<DownloadDataProgress> progressCallback);

        Task<TestDetails> DownloadDataFromActiveDeviceAsync(CancellationToken ct, TestId id,
            Action<DownloadDataProgress> progressCallback);

        TestId SaveTestToLocalStorage(TestDetails test);

        TestDetails GetTestDetails(TestId id);

        void UpdateTestDetails(TestId id, TestDetails test);

        void SetExtId(string id, TestDetails details);

        TestId FindTest(DeviceId deviceId, string deviceTestId);

        IEnumerable<TestId> FindTests(DeviceId deviceId, string deviceTestId);

        IEnumerable<TestDetails> OpenedTests(DeviceId device);

        IEnumerable<TestDetails> DoneTests(DeviceId device);

        void MarkCompleted(TestId id);

        void DropTest(TestId id);

        void ForceDropTest(TestId id);

        TestDetails ClearDownloadedData(TestId id);

        int TotalIncompleteTests();
    }

    /// <summary>
    /// The tests kept on this computer.
    /// </summary>
    public interface ITestResultsStorage
    {
        /// <summary>
        /// Raised when the number of tests waiting for synchronization may have changed.
        /// </summary>
        event EventHandler OnTotalWaitingSynchronizationChanged;

        TestDetails GetDetails(TestId id);

        TestDetails GetDetailsByDeviceTestId(DeviceId device, string deviceTestId);

        void SaveDetails(DeviceId device, TestDetails details);

        IEnumerable<TestDetails> FindByDevice(DeviceId device);

        /// <summary>
        /// In TestResultsLocalStorage, an opened test has IsCompleted false and a done test has it
        /// true. A DeviceId with an empty serial matches every test of its type.
        /// </summary>
        IEnumerable<TestDetails> FindOpened(DeviceId device);

        IEnumerable<TestDetails> FindDone(DeviceId device);

        /// <summary>
        /// A test waits when it is unsynchronized and has serialized readings.
        /// TotalWaitingSynchronization counts that same set, and HaveAlreadyTriedToSyncTests counts
        /// only its RS2-family part.
        /// </summary>
        IEnumerable<TestId> FindWaitingSynchronization();

        void CompleteTest(TestId id);

        void MarkForSyncrhonization(TestId id);

        void DropTest(TestId id);

        int TotalWaitingSynchronization();

        int HaveAlreadyTriedToSyncTests();

        int TotalIncompletedTest();
    }
}
