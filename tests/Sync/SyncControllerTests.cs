using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Threading;
using CommonServiceLocator;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;
using GarvoNix.Core.BusinessLogic;
using GarvoNix.Core.Interfaces;
using GarvoNix.Tests.Storage;
using GarvoNix.Tests.Support;
using Spruce.BusinessLayer;
using Spruce.BusinessLayer.Interfaces;
using Spruce.DataLayer;
using Spruce.Mocks;
using Xunit;
using Api = Spruce.BusinessLayer.WebsiteApi.WebsiteApi;

namespace GarvoNix.Tests.Sync
{
    [Collection("WebService")]
    public class SyncControllerTests : IDisposable
    {
        private readonly LocalStorage _local = new LocalStorage();
        private readonly Api _api;
        private readonly SyncController _sync;

        public SyncControllerTests(WebServiceFixture service)
        {
            // Starting with no session token means the login below is what makes the API
            // authorized.
            _api = new Api(service.Configuration, new MockUserSettings { SessionToken = null }, new MockLogger());
            // The constructor cannot await, so it blocks until the login completes.
            _api.LogInAsync(WebServiceFixture.Email, WebServiceFixture.Password).Wait();
            _sync = new SyncController(_local.Storage, _api, new MockLogger());
        }

        public void Dispose()
        {
            _local.Dispose();
        }

        private static string NewId() => Guid.NewGuid().ToString("N");

        [Fact]
        public async Task PassiveTestIsSentDetailsThenResultsAndStopsWaiting()
        {
            // A fresh device test id keeps this test from meeting tests that earlier runs left on
            // the shared service.
            var deviceTestId = NewId();
            var id = _local.SaveDownloadedTest("3456", deviceTestId);
            Assert.Equal(1, _sync.CountUnsynchronizedTestDetails());
            var waitingChanges = 0;
            _sync.OnWaitingSyncCountChanged += (s, e) => waitingChanges++;

            // One sync sends the details and then the results, leaving nothing waiting.
            var synced = await _sync.SyncWholeTestAsync(_local.Storage.FindWaitingSynchronization().Single());

            var onServer = await _api.SearchByDeviceAndTestId(new DeviceId(DeviceType.RS300, "3456"), deviceTestId);
            Assert.Equal(synced.ExtId, onServer.ExtId);
            Assert.Equal("Jo Smith", onServer.CustomerName);
            // The server marks the test completed once its results arrive.
            Assert.True(onServer.IsCompleted);
            Assert.Equal(0, _sync.CountUnsynchronizedTestDetails());
            Assert.True(waitingChanges > 0);
            var stored = _local.Storage.GetDetails(id);
            Assert.True(stored.IsSynchronized);
            Assert.Equal(synced.ExtId, stored.ExtId);
        }

        [Fact]
        public async Task SyncAllSendsTheWaitingTestsAndReportsTheOneThatFails()
        {
            _local.SaveDownloadedTest("3456", NewId());
            // This test, saved with a null device test id, is the one expected to stay waiting
            // after the sync.
            var failing = _local.SaveDownloadedTest("3456", null);
            SyncResult reported = null;
            // Messenger.Default is shared by the whole process; the handler is removed below so
            // later tests do not fill this variable.
            Messenger.Default.Register<NotificationMessage<SyncResult>>(this, m => reported = m.Content);

            var result = await _sync.SyncAllTests();

            Messenger.Default.Unregister(this);
            Assert.False(result.IsSuccess);
            Assert.Equal(1, result.SynchronizedCount);
            // The same result object is both returned and broadcast.
            Assert.Same(result, reported);
            Assert.Equal(failing.Uid, _local.Storage.FindWaitingSynchronization().Single().Uid);
        }

        /// <summary>
        /// Puts a completed ALPHA310 test into local storage the way a failed sync leaves it.
        /// StoreInLocal is given only the id, so the service locator is pointed at a mock devices
        /// controller whose active device holds the test.
        /// </summary>
        private TestDetails StoreRS2TestAfterAFailedSync()
        {
            var test = new TestDetails
            {
                Uid = NewId(), DeviceId = new DeviceId(DeviceType.ALPHA310, NewId()), DeviceTestId = NewId(), CustomerName = "Jo Smith",
                IsCompleted = true, Results = new DeviceReadingsBuilder().ToReadings(), RawResults = new byte[] { 1, 2 }
            };
            var ioc = new SimpleIoc();
            ioc.Register<IDevicesController>(() => new MockDevicesController { ActiveDevice = new MockActiveDevice(new List<TestDetails> { test }) });
            ServiceLocator.SetLocatorProvider(() => ioc);

            _sync.StoreInLocal(test.Id);
            return test;
        }

        [Fact]
        public async Task RS2TestsStoredAfterAFailedSyncAreRetriedAndDropped()
        {
            var test = StoreRS2TestAfterAFailedSync();
            var device = test.DeviceId;
            Assert.Equal(1, _sync.CountHaveAlreadyTriedToSyncTestDetails());
            // The retry sends the stored test and then removes it from local storage, as the
            // asserts below check.
            var result = await _sync.SendHaveAlreadyTriedToSendTests();

            Assert.True(result.IsSuccess);
            Assert.Equal(1, result.SynchronizedCount);
            Assert.Equal(0, _sync.CountHaveAlreadyTriedToSyncTestDetails());
            Assert.Null(_local.Storage.GetDetails(test.Id));
            Assert.Equal("Jo Smith", (await _api.SearchByDeviceAndTestId(device, test.DeviceTestId)).CustomerName);
        }

        [Fact]
        public void AutomaticRetryRunsUntilItsSendEndsAndReportsACountThatFails()
        {
            StoreRS2TestAfterAFailedSync();
            var reported = new List<SyncResult>();
            // The frame pumps the dispatcher so the automatic controller's timer can fire, and
            // each broadcast result ends the current frame.
            var frame = new DispatcherFrame();
            Messenger.Default.Register<NotificationMessage<SyncResult>>(this, m =>
            {
                reported.Add(m.Content);
                frame.Continue = false;
            });
            var automatic = new AutomaticSyncController(_sync, new MockLogger(), TimeSpan.FromMilliseconds(50)) { Enabled = true };
            var runningWhileSending = false;
            // Records whether the controller reports running while a send changes the waiting
            // count.
            _sync.OnWaitingSyncCountChanged += (s, e) => runningWhileSending = automatic.IsRunning;
            // The 15-second timer ends the frame if no result is ever broadcast, so the test
            // cannot hang.
            var guard = new DispatcherTimer { Interval = TimeSpan.FromSeconds(15) };
            guard.Tick += (s, e) => frame.Continue = false;
            guard.Start();

            Dispatcher.PushFrame(frame);
            Assert.True(runningWhileSending);

            // a count that fails is reported, not lost
            frame = new DispatcherFrame();
            // Disposing the unit of work makes the controller's next count fail, which it should
            // report as a failed result.
            _local.UnitOfWork.Dispose();
            Dispatcher.PushFrame(frame);
            Messenger.Default.Unregister(this);
            automatic.Enabled = false;
            guard.Stop();
            // The first round succeeds and the second, after the dispose, reports failure.
            Assert.Equal(new[] { true, false }, reported.Select(r => r.IsSuccess));
        }

        [Fact]
        public async Task RS2TestDetailsAreLoadedFromTheService()
        {
            var device = new DeviceId(DeviceType.ALPHA310, NewId());
            // Details are uploaded directly through the API, so the sync controller must fetch
            // them from the service.
            var extId = await _api.UploadTestDetails(new TestDetails { DeviceId = device, DeviceTestId = "7", CustomerName = "Jo Smith" });

            var loaded = await _sync.LoadTestDetails(device, "7");
            var bundle = await _sync.LoadTestDetailsBundle(device, new List<string> { "7", "8" });

            Assert.Equal(extId, loaded.ExtId);
            Assert.Equal("Jo Smith", loaded.CustomerName);
            // The loaded test takes the device test id as its uid.
            Assert.Equal("7", loaded.Uid);
            Assert.Equal(device, loaded.DeviceId);
            Assert.Equal(extId, bundle["7"].ExtId);
            // A test id the service does not know still gets an entry in the bundle, with no ExtId
            // and its device test id filled in.
            Assert.Null(bundle["8"].ExtId);
            Assert.Equal("8", bundle["8"].DeviceTestId);
        }
    }
}
