using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace Spruce.BusinessLayer.Interfaces
{
    /// <summary>
    /// The state of a monitor as last read from it.
    /// </summary>
    public interface IDevice
    {
        DeviceId Id { get; }

        DeviceIndicators Indicators { get; }

        int BatteryLevel { get; }

        int HoursRecorded { get; }

        bool TestInProgress { get; }

        /// <summary>
        /// Id of the monitor's active or last test.
        /// </summary>
        string TestId { get; }

        ulong TestTimestamp { get; }

        DateTimeOffset DeviceUtcDateTime { get; }

        string DeviceTimeZone { get; }

        int QCCounter { get; }

        bool IsBatteryCharing { get; }

        bool Handshaked { get; }
    }

    /// <summary>
    /// A monitor that only prints: the program reads what it sends.
    /// </summary>
    public interface IPassiveDeviceController
    {
        Task DownloadRawData(CancellationToken ct, Stream outStream, TimeSpan initTimeout, TimeSpan readTimeout,
            Action<int> progressAction = null);
    }

    /// <summary>
    /// An RS2-family monitor, which runs tests on the program's requests.
    /// </summary>
    public interface IActiveDeviceController
    {
        event EventHandler OnCompletedTestChanged;

        event EventHandler<ActiveTestEventArgs> OnActiveTestChanged;

        event EventHandler<ConnectionStatusEventArgs> OnConnectionStatusChanged;

        bool CanConnect { get; }

        bool IsConnected { get; }

        TestDetails ActiveTest { get; set; }

        IList<TestDetails> CompletedTests { get; }

        Task<bool> Connect();

        void Disconnect();

        IDevice GetDeviceInfo();

        Task<string> Start(TestDetails testDetails, int delay, int duration);

        Task Stop();

        Task ResetQC();

        Task SetClock(DateTimeOffset dateTime);

        Task DeleteTest(string deviceTestId);

        Task DownloadRawData(CancellationToken ct, MemoryStream outStream, TimeSpan initTimeout, TimeSpan readTimeout,
            Action<int> progressAction = null);

        Task<IList<TestDetails>> GetCompletedTest(CancellationToken ct, Action<DownloadDataProgress> progressCallback);

        /// <summary>
        /// Throws RS2OverlimitTestsException when the monitor holds too many tests.
        /// </summary>
        Task CheckCountOfTests(CancellationToken ct);

        /// <summary>
        /// True while the QC counter is below its limit.
        /// </summary>
        bool CheckQCCounter();

        Task<bool> CreateActiveTest(TestDetails testDetails);
    }

    public class ActiveTestEventArgs : EventArgs
    {
        public string TestId { get; set; }

        public bool Completed { get; set; }
    }

    public class ConnectionStatusEventArgs : EventArgs
    {
        public bool Connected { get; set; }
    }
}
