/*
 * Runs the Entity Framework data layer against a new SQLite file for each test. The constructor
 * points the "Connection" setting at a fresh temp file before any UnitOfWork exists, and Dispose
 * deletes that file. One test inserts, reads, updates and deletes a test result and a device, each
 * step in its own UnitOfWork so that it sees only what the previous step saved. Another checks
 * that Refresh discards edits and inserts made since the last Save. The last builds an older
 * schema with the migrator, adds a row with plain SQL, and checks that working through a
 * UnitOfWork leaves no migration pending.
 */
using System;
using System.Configuration;
using System.Data.Entity.Migrations;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using Spruce.DataLayer;
using Spruce.DataLayer.Model;
using Xunit;
using MigrationsConfiguration = Spruce.DataLayer.Migrations.Configuration;

namespace GarvoNix.Tests.DataLayer
{
    /// <summary>
    /// Entities and UnitOfWork on a new SQLite file per test, named by the "Connection" connection
    /// string as the program's config file names it.
    /// </summary>
    public class UnitOfWorkTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance of the class for each test, so each test gets its own file;
        /// the "N" format gives 32 hex digits with no dashes.
        /// </summary>
        private readonly string _file = Path.Combine(Path.GetTempPath(), "GarvoNix-" + Guid.NewGuid().ToString("N") + ".db");

        public UnitOfWorkTests()
        {
            // EF initializes a database once per connection string in a process, so each test
            // names its own file; Mono's ConfigurationManager lets the loaded setting be changed
            // in place (it does not re-read a saved config file).
            ConfigurationManager.ConnectionStrings["Connection"].ConnectionString = "Data Source=" + _file;
        }

        public void Dispose()
        {
            // File.Delete does not throw when the file was never created, for example when a test
            // failed before anything opened the database.
            File.Delete(_file);
        }

        [Fact]
        public void TestResultAndDeviceAreInsertedFoundUpdatedAndDeleted()
        {
            // Later lookups use test.Id and device.Id on these same objects, so they depend on
            // Save writing the generated keys back into them.
            var test = new TestResultEntity { StartDate = DateTime.UtcNow, DeviceTestId = "SN-1" };
            var device = new DeviceEntity { DeviceType = DeviceType.SN1027, DeviceName = string.Empty, Serial = "A1" };
            // Each phase uses a new UnitOfWork, so finds and queries must go to the file rather
            // than to objects the previous context still tracks.
            using (var unitOfWork = new UnitOfWork())
            {
                unitOfWork.TestResultRepository.Insert(test);
                unitOfWork.UsedDeviceRepository.Insert(device);
                unitOfWork.Save();
            }

            TestResultEntity savedTest;
            DeviceEntity savedDevice;
            using (var unitOfWork = new UnitOfWork())
            {
                savedTest = unitOfWork.TestResultRepository.FindById(test.Id);
                // Single fails on zero rows and on more than one row, so this lookup also proves
                // that exactly one matching device was stored.
                savedDevice = unitOfWork.UsedDeviceRepository.All.Single(d => d.DeviceType == DeviceType.SN1027 && d.Serial == "A1");
                Assert.Equal("SN-1", savedTest.DeviceTestId);
                savedTest.Miscellaneous1 = "updated";
                savedDevice.DeviceName = "updated";
                unitOfWork.TestResultRepository.Update(savedTest);
                unitOfWork.UsedDeviceRepository.Update(savedDevice);
                unitOfWork.Save();
            }

            using (var unitOfWork = new UnitOfWork())
            {
                var updatedTest = unitOfWork.TestResultRepository.FindById(test.Id);
                var updatedDevice = unitOfWork.UsedDeviceRepository.FindById(device.Id);
                Assert.Equal("updated", updatedTest.Miscellaneous1);
                Assert.Equal("updated", updatedDevice.DeviceName);
                // savedTest was read before the update, so its Created is the stored insert time:
                // the update must move Modified past it and leave Created as it was.
                Assert.True(updatedTest.Modified > savedTest.Created);
                Assert.Equal(savedTest.Created, updatedTest.Created);
                Assert.True(updatedDevice.Modified > savedDevice.Created);
                Assert.Equal(savedDevice.Created, updatedDevice.Created);
                // The test result is deleted by key and the device by entity, so both Delete
                // overloads are exercised.
                unitOfWork.TestResultRepository.Delete(test.Id);
                unitOfWork.UsedDeviceRepository.Delete(updatedDevice);
                unitOfWork.Save();
            }

            using (var unitOfWork = new UnitOfWork())
            {
                // FindById yields null for a key that no longer has a row, rather than throwing.
                Assert.Null(unitOfWork.TestResultRepository.FindById(test.Id));
                Assert.Empty(unitOfWork.UsedDeviceRepository.All);
            }
        }

        [Fact]
        public void RefreshDropsUnsavedChanges()
        {
            using (var unitOfWork = new UnitOfWork())
            {
                var device = new DeviceEntity { DeviceType = DeviceType.SN1027, Serial = "A1" };
                unitOfWork.UsedDeviceRepository.Insert(device);
                unitOfWork.Save();
                // This change to a tracked, saved entity and the insert below are both pending
                // when Refresh runs.
                device.Serial = "B2";
                unitOfWork.UsedDeviceRepository.Insert(new DeviceEntity { DeviceType = DeviceType.SN1027, Serial = "C3" });

                // Refresh must revert the change on the same object and drop the pending insert,
                // so the Save that follows writes nothing.
                unitOfWork.Refresh();
                unitOfWork.Save();

                Assert.Equal("A1", device.Serial);
            }

            using (var unitOfWork = new UnitOfWork())
            {
                // Single fails if the C3 row had reached the file or if no row remained.
                Assert.Equal("A1", unitOfWork.UsedDeviceRepository.All.Single().Serial);
            }
        }

        [Fact]
        public void OpeningEntitiesBringsAnOlderDatabaseToTheLatestMigration()
        {
            // Update with a target name migrates only as far as that migration, so the new file
            // starts with that older schema.
            new DbMigrator(new MigrationsConfiguration()).Update("AddDevices");
            // The row goes in through SQLite directly because the entity model describes the
            // latest schema, not this older one.
            using (var connection = new SQLiteConnection("Data Source=" + _file))
            using (var command = new SQLiteCommand("INSERT INTO TestResults (IsCompleted, IsSynchronized, StartDate, Modified, Created) VALUES (0, 0, @date, @date, @date)", connection))
            {
                connection.Open();
                // One parameter fills StartDate, Modified and Created with the same value.
                command.Parameters.AddWithValue("@date", DateTime.UtcNow);
                command.ExecuteNonQuery();
            }

            using (var unitOfWork = new UnitOfWork())
            {
                // Reading this row and saving a value in SiteTemperature shows that the older row
                // survived and that the upgraded table stores the field.
                var test = unitOfWork.TestResultRepository.All.Single();
                test.DeviceTestId = "SN-1";
                test.SiteTemperature = 20.5;
                unitOfWork.TestResultRepository.Update(test);
                unitOfWork.Save();
            }

            // No pending migrations means the file now matches the newest migration in the
            // configuration.
            Assert.Empty(new DbMigrator(new MigrationsConfiguration()).GetPendingMigrations());
            using (var unitOfWork = new UnitOfWork())
            {
                Assert.Equal(20.5, unitOfWork.TestResultRepository.All.Single().SiteTemperature);
            }
        }
    }
}
