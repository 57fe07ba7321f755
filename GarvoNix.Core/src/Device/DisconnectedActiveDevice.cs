/*
 * Stands in for an active device that cannot be reached. Identity and status properties are read
 * through to the wrapped IDevice, while connection-related members answer as disconnected.
 * CanConnect and Handshaked are fixed at false and QCCounter at 0. IsConnected stays false because
 * nothing after the constructor changes the flag.
 */
namespace GarvoNix.Core.Device
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Threading;
    using System.Threading.Tasks;

    using Spruce.BusinessLayer;
    using Spruce.BusinessLayer.Interfaces;

    public class DisconnectedActiveDevice : IActiveDeviceController, IDevice
    {
        private IDevice _deviceInfo;

        private bool _isConnected;

        public DisconnectedActiveDevice(IDevice deviceInfo)
        {
            this._deviceInfo = deviceInfo;
            this._isConnected = false;
        }

        public bool IsConnected => this._isConnected;

        /// <summary>
        /// Read from the wrapped info, so the wrapper and its info share one DeviceId.
        /// </summary>
        public DeviceId Id => this._deviceInfo.Id;

        public DeviceIndicators Indicators => this._deviceInfo.Indicators;

        public int BatteryLevel => this._deviceInfo.BatteryLevel;

        public int HoursRecorded => this._deviceInfo.HoursRecorded;

        public bool TestInProgress => this._deviceInfo.TestInProgress;

        public string TestId => this._deviceInfo.TestId;

        public ulong TestTimestamp => this._deviceInfo.TestTimestamp;

        public DateTimeOffset DeviceUtcDateTime => this._deviceInfo.DeviceUtcDateTime;

        public string DeviceTimeZone => this._deviceInfo.DeviceTimeZone;

        public bool CanConnect => false;

        public bool IsBatteryCharing => this._deviceInfo.IsBatteryCharing;

        /// <summary>
        /// Because the method is async, the call itself never throws; the InvalidOperationException
        /// surfaces when the returned task is awaited.
        /// </summary>
        public async Task<bool> Connect()
        {
            throw new InvalidOperationException("Device is not connected");
        }

        public bool Handshaked => false;

        public int QCCounter => 0;

        public void Disconnect()
        {
            throw new NotImplementedException();
        }

        public async Task DownloadRawData(CancellationToken ct, MemoryStream outStream, TimeSpan initTimeout, TimeSpan readTimeout, Action<int> progressAction = null)
        {
           // The exception is thrown inside a separately started task and rethrown by the await,
           // so callers see InvalidOperationException from the returned task rather than from the
           // call.
           Task t = new Task(() => { throw new InvalidOperationException("Device is not connected"); });
            t.Start();
            await t;
        }

        public Task<IList<TestDetails>> GetCompletedTest(CancellationToken ct, Action<DownloadDataProgress> progressCallback)
        {
            throw new NotImplementedException();
        }

        public IList<TestDetails> CompletedTests { get; }

        public TestDetails ActiveTest { get; set; }

        /// <summary>
        /// Returns the wrapped info object itself, not a copy.
        /// </summary>
        public IDevice GetDeviceInfo()
        {
            return this._deviceInfo;
        }

        public Task<string> Start(TestDetails testDetails, int delay, int duration)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Not async, so unlike Connect this throws synchronously before any task is returned.
        /// </summary>
        public Task Stop()
        {
            throw new InvalidOperationException("Device is not connected");
        }

        public Task ResetQC()
        {
            throw new NotImplementedException();
        }

        public Task<IEnumerable<string>> GetTestList()
        {
            throw new NotImplementedException();
        }

        public Task SetClock(DateTimeOffset dateTime)
        {
            throw new NotImplementedException();
        }

        public Task DeleteTest(string testId)
        {
            throw new NotImplementedException();
        }

        public event EventHandler OnCompletedTestChanged;

        public event EventHandler<ActiveTestEventArgs> OnActiveTestChanged;

        public event EventHandler<ConnectionStatusEventArgs> OnConnectionStatusChanged;

        public Task CheckCountOfTests(CancellationToken token)
        {
            throw new NotImplementedException();
        }

        public bool CheckQCCounter()
        {
            throw new NotImplementedException();
        }

        public Task<bool> CreateActiveTest(TestDetails details)
        {
            throw new NotImplementedException();
        }
    }
}
