/*
 * Declares how tests are synchronized with the web service and what a batch run reports. The calls
 * for one test return the resulting TestDetails, while SyncAllTests and
 * SendHaveAlreadyTriedToSendTests return a SyncResult that describes the whole run.
 * OnWaitingSyncCountChanged announces that the waiting counts may have changed.
 * IAutomaticSyncController describes the timer that retries failed sends.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Spruce.BusinessLayer;

namespace GarvoNix.Core.Interfaces
{
    /// <summary>
    /// Sends tests to the web service and loads RS2 tests' details from it.
    /// </summary>
    public interface ISyncController
    {
        event EventHandler OnWaitingSyncCountChanged;

        bool CanSync(TestDetails testDetails);

        Task<bool> IsServiceAvailable();

        Task<TestDetails> SyncWholeTestAsync(TestId id);

        Task<TestDetails> SyncTestDetailsAsync(TestId id);

        Task<TestDetails> SyncTestResultAsync(TestId id);

        Task<TestDetails> SendTestToServer(TestId id);

        Task<SyncResult> SyncAllTests();

        Task<SyncResult> SendHaveAlreadyTriedToSendTests();

        void StoreInLocal(TestId id);

        void SetExtId(string id, TestDetails details);

        TestDetails GetTestDetails(TestId id);

        int CountUnsynchronizedTestDetails();

        int CountHaveAlreadyTriedToSyncTestDetails();

        Task<TestDetails> LoadTestDetails(DeviceId deviceId, string testId);

        Task<IDictionary<string, TestDetails>> LoadTestDetailsBundle(DeviceId deviceId, List<string> testIds);
    }

    /// <summary>
    /// The outcome of a synchronization run.
    /// </summary>
    public class SyncResult
    {
        /// <summary>
        /// The result cannot change once built, because the three values are set only here and the
        /// properties have getters alone.
        /// </summary>
        public SyncResult(bool isSuccess, int synchronizedCount, bool isServiceUnavailable)
        {
            IsSuccess = isSuccess;
            SynchronizedCount = synchronizedCount;
            IsServiceUnavailable = isServiceUnavailable;
        }

        public bool IsSuccess { get; }

        public int SynchronizedCount { get; }

        /// <summary>
        /// This is kept apart from IsSuccess, so a caller can tell an unreachable service from
        /// other failures.
        /// </summary>
        public bool IsServiceUnavailable { get; }
    }

    /// <summary>
    /// Retries, on a timer, the tests whose synchronization failed.
    /// </summary>
    public interface IAutomaticSyncController
    {
        bool Enabled { get; set; }

        bool IsRunning { get; }

        /// <summary>
        /// Period has no setter, so only Enabled can be changed through this interface; the
        /// interval comes from the implementation.
        /// </summary>
        TimeSpan Period { get; }
    }
}
