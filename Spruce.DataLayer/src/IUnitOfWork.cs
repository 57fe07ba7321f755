/*
 * Groups the test-result and used-device repositories behind one Save, Refresh and Dispose.
 */
using Spruce.DataLayer.Model;
using System;

namespace Spruce.DataLayer
{
    public interface IUnitOfWork : IDisposable
    {
        IRepository<TestResultEntity> TestResultRepository { get; }
        IRepository<DeviceEntity> UsedDeviceRepository { get; }
        void Save();
        void Refresh();
    }
}
