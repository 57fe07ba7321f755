using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Text;
using GarvoNix.Core.BusinessLogic;
using GarvoNix.Core.Storage;
using GarvoNix.Tests.Support;
using Spruce.BusinessLayer;
using Spruce.DataLayer;
using Spruce.Mocks;
using Xunit;

// The "Connection" connection string that every UnitOfWork reads is one setting for the whole
// process, and each test points it at its own file: tests must not run at the same time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GarvoNix.Tests.Storage
{
    /// <summary>
    /// The local test storage on a new SQLite file, with the test controller over it, as the
    /// program joins them.
    /// </summary>
    public sealed class LocalStorage : IDisposable
    {
        private readonly string _file = Path.Combine(Path.GetTempPath(), "GarvoNix-" + Guid.NewGuid().ToString("N") + ".db");

        public LocalStorage()
        {
            MapperSetup.EnsureInitialized();
            ConfigurationManager.ConnectionStrings["Connection"].ConnectionString = "Data Source=" + _file;
            UnitOfWork = new UnitOfWork();
            Storage = new TestResultsLocalStorage(UnitOfWork);
            Tests = new TestController(null, Storage, null, new MockLogger(), new MockCommonAppSettings(), new MockUserSettings());
        }

        public UnitOfWork UnitOfWork { get; }

        public TestResultsLocalStorage Storage { get; }

        public TestController Tests { get; }

        /// <summary>
        /// A new RS300 test of the passive group, then what a download of its printout puts in it.
        /// </summary>
        public TestId SaveDownloadedTest(string serial, string deviceTestId)
        {
            var id = Tests.SaveTestToLocalStorage(new TestDetails
            {
                DeviceId = DeviceId.OldRS300Stub,
                Start = new DateTimeOffset(2024, 3, 1, 9, 0, 0, TimeSpan.Zero),
                End = new DateTimeOffset(2024, 3, 3, 9, 0, 0, TimeSpan.Zero),
                CustomerName = "Jo Smith",
                SiteTemperature = new TemperatureLevel(68.5),
                PhotosBase64 = new[] { Convert.ToBase64String(new byte[] { 1, 2, 3 }) }.ToList()
            });

            var test = Tests.GetTestDetails(id);
            test.DeviceId = new DeviceId(DeviceType.RS300, serial);
            test.DeviceTestId = deviceTestId;
            var readings = new DeviceReadingsBuilder { Serial = serial, TestId = deviceTestId, Avg = new RadonLevel(2.2) };
            readings.AddReading(2, false, true, false, new RadonLevel(2.4), new TemperatureLevel(70));
            readings.AddReading(1, false, true, false, new RadonLevel(2.0), new TemperatureLevel(69));
            test.Results = readings.ToReadings();
            test.RawResults = Encoding.UTF8.GetBytes("RS300 " + serial + " test " + deviceTestId + "\r\n1 2.0\r\n2 2.4\r\n");
            Tests.UpdateTestDetails(test.Id, test);
            return id;
        }

        public void Dispose()
        {
            UnitOfWork.Dispose();
            File.Delete(_file);
        }
    }
}
