/*
 * Feeds an RS2ComActiveDevice fixed answers: the test class is itself the device's
 * IRS2CommandSender. Each request is answered by the factory in _answers that is keyed by the
 * packet type in the request's fourth byte. A test sets the answers before it acts and can replace
 * entries later to change what the next requests get. One test checks that a connection left
 * pending gives up within a bound. The other checks that a running test whose results could not be
 * read at connect time can still be stopped and collected.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using GarvoNix.Core.BusinessLogic;
using GarvoNix.Core.Device;
using GarvoNix.Tests.Storage;
using Spruce.BusinessLayer.Exceptions;
using Spruce.DataLayer;
using Spruce.Mocks;
using Spruce.Parser.BelnodorRS2;
using Xunit;

namespace GarvoNix.Tests.Devices
{
    /// <summary>
    /// An RS2-family monitor whose answer to each request type the test sets: the answers that the
    /// RS2 monitor stand-in does not give.
    /// </summary>
    public sealed class RS2AnswersTests : IDisposable, IRS2CommandSender
    {
        private readonly LocalStorage _local = new LocalStorage();
        /// <summary>
        /// A request whose packet type has no entry makes the dictionary indexer throw
        /// KeyNotFoundException inside SendRequest.
        /// </summary>
        private readonly Dictionary<PacketType, Func<byte[]>> _answers = new Dictionary<PacketType, Func<byte[]>>();
        private readonly RS2ComActiveDevice _device;

        public RS2AnswersTests()
        {
            // The last argument, this, routes every request to SendRequest below, so the test
            // never writes to the COM9 port object.
            _device = new RS2ComActiveDevice(new SerialPort("COM9"), null, new BelnodorRS2ProtocolFactory(),
                new SyncController(_local.Storage, new MockWebsiteApi(), new MockLogger()), new MockLogger(), this);
        }

        public void Dispose()
        {
            _local.Dispose();
        }

        [Fact]
        public async Task MonitorThatStaysPendingIsGivenUp()
        {
            // Connect and auth requests share one factory that always answers Pending.
            _answers[PacketType.ConnectRequest] = _answers[PacketType.AuthRequest] = () => Connected(ConnectStatus.Pending, new TestId());

            // Connect runs on the thread pool, so a Connect that never returns cannot block the
            // test past the 15-second bound below.
            var connect = Task.Run(() => _device.Connect());

            // Assert.Same passes only if Connect finished before the 15-second delay.
            Assert.Same(connect, await Task.WhenAny(connect, Task.Delay(TimeSpan.FromSeconds(15))));
            await Assert.ThrowsAsync<ComNoRs2ConnectionResponseException>(() => connect);
        }

        [Fact]
        public async Task RunningTestThatCouldNotBeReadAtConnectIsStillStopped()
        {
            _answers[PacketType.ConnectRequest] = _answers[PacketType.AuthRequest] =
                () => Connected(ConnectStatus.Accepted, new TestId { TestSerial = 12, TestTimestamp = 1526374800 });
            _answers[PacketType.StatusRequest] = () => RequestBuilder<StatusResponse>.create();
            // A NAK to the results request makes reading the running test fail during Connect.
            _answers[PacketType.GetTestResultRequest] = () => RequestBuilder<CommandNakResponse>.create();

            Assert.True(await _device.Connect());
            Assert.Equal(1526374800UL, _device.TestTimestamp);
            // The device test id joins the running test's serial and timestamp with a dash: 12 and
            // 1526374800 give "12-1526374800".
            Assert.Equal("12-1526374800", _device.ActiveTest.DeviceTestId);

            // Once connected, the answers change: stop is acknowledged and results now come from
            // the RS2 capture, which records 4 hours.
            _answers[PacketType.StopTestRequest] = () => RequestBuilder<CommandAckResponse>.create();
            _answers[PacketType.GetTestResultRequest] = () => MockUtils.GetResultsMock(DeviceType.RS2);
            await _device.Stop();

            Assert.Null(_device.ActiveTest);
            Assert.Equal(4, _device.CompletedTests.Single().Results.HoursRecorded);
        }

        private static byte[] Connected(ConnectStatus status, TestId running)
        {
            return RequestBuilder<ConnectResponse>.create(() => new ConnectResponse { ConnectStatus = status, Serial = 2443, Model = 310, ActiveTestId = running });
        }

        public Task<MemoryStream> SendRequest(byte[] request, CancellationToken cts)
        {
            // Forwards with no output stream, progress callback or timeout.
            return SendRequest(request, null, cts, null, null);
        }

        public Task<MemoryStream> SendRequest(byte[] request, MemoryStream outStream, CancellationToken cts, Action<int> progress, TimeSpan? timeOut)
        {
            // Only byte 3 of the request is read; a request shorter than four bytes throws. The
            // factory runs on each call, so every answer gets a new stream.
            return Task.FromResult(new MemoryStream(_answers[(PacketType)request[3]]()));
        }
    }
}
