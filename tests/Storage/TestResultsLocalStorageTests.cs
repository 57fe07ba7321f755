/*
 * Exercises test storage against a fresh SQLite file. It saves a downloaded RS300 test through the
 * shared helper and reads it back through a second unit of work, moves it from open to done, and
 * checks that results not yet synchronized block dropping until they are cleared.
 */
using System;
using System.IO;
using System.Linq;
using GarvoNix.Core.Storage;
using Spruce.BusinessLayer;
using Spruce.BusinessLayer.Model.Exceptions;
using Spruce.DataLayer;
using Xunit;

namespace GarvoNix.Tests.Storage
{
    public class TestResultsLocalStorageTests : IDisposable
    {
        private readonly LocalStorage _local = new LocalStorage();

        public void Dispose()
        {
            _local.Dispose();
        }

        [Fact]
        public void SavedTestIsReadBackWithItsReadingsAndCompleted()
        {
            var id = _local.SaveDownloadedTest("3456", "17");

            // A new unit of work reads what the file holds. The passive group finds the test under
            // the serial its printout gave.
            using (var unitOfWork = new UnitOfWork())
            {
                var test = new TestResultsLocalStorage(unitOfWork).FindByDevice(DeviceId.OldRS300Stub).Single();
                Assert.Equal(id.Uid, test.Uid);
                Assert.Equal(new DeviceId(DeviceType.RS300, "3456"), test.DeviceId);
                Assert.Equal("17", test.DeviceTestId);
                Assert.Equal("Jo Smith", test.CustomerName);
                Assert.Equal(new TemperatureLevel(68.5), test.SiteTemperature);
                // The readings were added as hour 2 and then hour 1, but they come back ordered by
                // hour.
                Assert.Equal(new[] { 1, 2 }, test.Results.HourReadings.Select(r => r.Hour));
                Assert.Equal(new RadonLevel(2.4), test.Results.HourReadings[1].RadonLevel);
                Assert.Equal(new TemperatureLevel(70), test.Results.HourReadings[1].Temperature);
                Assert.Equal(DeviceType.RS300, test.Results.DeviceType);
                Assert.StartsWith("RS300 3456 test 17", System.Text.Encoding.UTF8.GetString(test.RawResults));
                Assert.Equal(Convert.ToBase64String(new byte[] { 1, 2, 3 }), test.PhotosBase64.Single());
                // A freshly downloaded test is not yet synchronized, which matters for the drop
                // rule in the next test.
                Assert.False(test.IsSynchronized);
            }
            // A lookup with a different serial but the same device test id finds nothing, so both
            // parts of the key are matched.
            Assert.Empty(_local.Tests.FindTests(new DeviceId(DeviceType.RS300, "9999"), "17"));
            Assert.Equal(id.Uid, _local.Tests.OpenedTests(DeviceId.OldRS300Stub).Single().Uid);
            // An open test counts as incomplete until it is marked completed.
            Assert.Equal(1, _local.Tests.TotalIncompleteTests());

            _local.Tests.MarkCompleted(id);

            Assert.Empty(_local.Tests.OpenedTests(DeviceId.OldRS300Stub));
            Assert.Equal(id.Uid, _local.Tests.DoneTests(new DeviceId(DeviceType.RS300, "3456")).Single().Uid);
            Assert.Equal(0, _local.Tests.TotalIncompleteTests());
        }

        [Fact]
        public void UnsynchronizedResultsAreNotDroppedUntilCleared()
        {
            var id = _local.SaveDownloadedTest("3456", "17");

            // Dropping is refused while the test holds downloaded results that have not been
            // synchronized.
            Assert.Throws<BusinessAssertionException>(() => _local.Tests.DropTest(id));

            _local.Tests.ClearDownloadedData(id);
            var cleared = _local.Storage.GetDetails(id);
            // Clearing removes the parsed readings and the raw bytes but keeps the device test id.
            Assert.Null(cleared.Results);
            Assert.Null(cleared.RawResults);
            Assert.Equal("17", cleared.DeviceTestId);

            _local.Tests.DropTest(id);

            Assert.Null(_local.Storage.GetDetails(id));
            // Dropping also deletes the test's stored photo, whose name is the test uid followed
            // by "-0".
            Assert.Throws<FileNotFoundException>(() => new PhotoFilesStorage().Load(id.Uid + "-0"));
        }
    }
}
