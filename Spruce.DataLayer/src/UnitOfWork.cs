using System.Data.Entity;
using System.Linq;
using Spruce.DataLayer.DataAccess;
using Spruce.DataLayer.Model;
using Spruce.DataLayer.Repositories;

namespace Spruce.DataLayer
{
    /// <summary>
    /// Keeps test results and used devices in the local database; both repositories share one
    /// Entities context, so Save writes the changes of both.
    /// </summary>
    public class UnitOfWork : IUnitOfWork
    {
        private readonly Entities _context;

        public UnitOfWork()
        {
            _context = new Entities();
            TestResultRepository = new GenericRepository<TestResultEntity>(_context);
            UsedDeviceRepository = new GenericRepository<DeviceEntity>(_context);
        }

        public IRepository<TestResultEntity> TestResultRepository { get; }

        public IRepository<DeviceEntity> UsedDeviceRepository { get; }

        public void Save()
        {
            _context.SaveChanges();
        }

        /// <summary>
        /// Drops unsaved changes: tracked entities are read again from the database, and inserted
        /// ones that were never saved are forgotten.
        /// </summary>
        public void Refresh()
        {
            foreach (var entry in _context.ChangeTracker.Entries().ToList())
            {
                if (entry.State == EntityState.Added)
                {
                    entry.State = EntityState.Detached;
                }
                else
                {
                    entry.Reload();
                }
            }
        }

        public void Dispose()
        {
            _context.Dispose();
        }
    }
}
