using System;
using System.Collections.Generic;
using System.Linq;
using AutoMapper;
using Spruce.BusinessLayer;
using Spruce.BusinessLayer.Interfaces;
using Spruce.DataLayer;
using Spruce.DataLayer.Model;

namespace GarvoNix.Core.Storage
{
	/// <summary>
	/// Keeps the tests in the local database, converted with CoreAutoMapperProfile's TestResultEntity
	/// maps, and their photos in PhotoFilesStorage.
	/// A test is found by its Uid: the serial of a passive monitor is known only once its printout is
	/// read. A passive group's DeviceId (serial "") stands for every test of its type.
	/// Open tests are not completed, done tests are. A test waits for synchronization while it has
	/// readings that the web service has not got since they or the details last changed. The waiting
	/// RS2-family tests are the ones already tried: SyncController keeps them here (StoreInLocal) when
	/// sending them failed, and drops them once sent.
	/// </summary>
	public class TestResultsLocalStorage : ITestResultsStorage
	{
		private static readonly List<string> RS2TypeNames = Enum.GetValues(typeof(DeviceType)).Cast<DeviceType>()
			.Where(t => t.IsRS2()).Select(t => t.ToString()).ToList();

		private readonly IUnitOfWork _unitOfWork;
		private readonly PhotoFilesStorage _photos = new PhotoFilesStorage();

		// SyncController sends several tests at once; the unit of work is not thread-safe.
		private readonly object _lock = new object();

		public TestResultsLocalStorage(IUnitOfWork unitOfWork)
		{
			_unitOfWork = unitOfWork;
		}

		public event EventHandler OnTotalWaitingSynchronizationChanged;

		public TestDetails GetDetails(TestId id)
		{
			lock (_lock)
			{
				var entity = Find(id.Uid);
				return entity == null ? null : ToDetails(entity);
			}
		}

		public TestDetails GetDetailsByDeviceTestId(DeviceId device, string deviceTestId)
		{
			lock (_lock)
			{
				var entity = OfDevice(device).FirstOrDefault(e => e.DeviceTestId == deviceTestId);
				return entity == null ? null : ToDetails(entity);
			}
		}

		public void SaveDetails(DeviceId device, TestDetails details)
		{
			lock (_lock)
			{
				var entity = Find(details.Uid);
				var oldPhotos = new List<string>();
				if (entity == null)
				{
					entity = Mapper.Map<TestResultEntity>(details);
					_unitOfWork.TestResultRepository.Insert(entity);
				}
				else
				{
					oldPhotos = LocalStorageConvert.Base64FileNamesFromTestResultEntity(entity) ?? oldPhotos;
					Mapper.Map(details, entity);
					_unitOfWork.TestResultRepository.Update(entity);
				}
				Save();

				foreach (var photo in LocalStorageConvert.PhotoFileFromBase64(details) ?? new List<PhotoFile>())
				{
					_photos.Save(photo);
				}
				_photos.DeleteFiles(oldPhotos.Except(LocalStorageConvert.PhotoFileNamesFromBase64(details)).ToList());
			}
			OnTotalWaitingSynchronizationChanged?.Invoke(this, EventArgs.Empty);
		}

		public IEnumerable<TestDetails> FindByDevice(DeviceId device)
		{
			lock (_lock)
			{
				return OfDevice(device).ToList().Select(ToDetails).ToList();
			}
		}

		public IEnumerable<TestDetails> FindOpened(DeviceId device)
		{
			lock (_lock)
			{
				return OfDevice(device).Where(e => !e.IsCompleted).ToList().Select(ToDetails).ToList();
			}
		}

		public IEnumerable<TestDetails> FindDone(DeviceId device)
		{
			lock (_lock)
			{
				return OfDevice(device).Where(e => e.IsCompleted).ToList().Select(ToDetails).ToList();
			}
		}

		public IEnumerable<TestId> FindWaitingSynchronization()
		{
			lock (_lock)
			{
				return Waiting().ToList().Select(e => new TestId
				{
					Uid = e.TestUid,
					Device = new DeviceId((DeviceType)Enum.Parse(typeof(DeviceType), e.DeviceTypeName), e.DeviceId)
				}).ToList();
			}
		}

		public void CompleteTest(TestId id)
		{
			lock (_lock)
			{
				var entity = Find(id.Uid);
				entity.IsCompleted = true;
				_unitOfWork.TestResultRepository.Update(entity);
				Save();
			}
		}

		public void MarkForSyncrhonization(TestId id)
		{
			lock (_lock)
			{
				var entity = Find(id.Uid);
				entity.IsSynchronized = false;
				_unitOfWork.TestResultRepository.Update(entity);
				Save();
			}
			OnTotalWaitingSynchronizationChanged?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>
		/// Removes the test and its photos; a test that is not kept here (an RS2 test read from its
		/// monitor) is left alone.
		/// </summary>
		public void DropTest(TestId id)
		{
			lock (_lock)
			{
				var entity = Find(id.Uid);
				if (entity == null) return;
				var photos = LocalStorageConvert.Base64FileNamesFromTestResultEntity(entity);
				_unitOfWork.TestResultRepository.Delete(entity);
				Save();
				_photos.DeleteFiles(photos ?? new List<string>());
			}
			OnTotalWaitingSynchronizationChanged?.Invoke(this, EventArgs.Empty);
		}

		public int TotalWaitingSynchronization()
		{
			lock (_lock)
			{
				return Waiting().Count();
			}
		}

		public int HaveAlreadyTriedToSyncTests()
		{
			lock (_lock)
			{
				return Waiting().Count(e => RS2TypeNames.Contains(e.DeviceTypeName));
			}
		}

		public int TotalIncompletedTest()
		{
			lock (_lock)
			{
				return _unitOfWork.TestResultRepository.All.Count(e => !e.IsCompleted);
			}
		}

		private TestResultEntity Find(string uid)
		{
			return _unitOfWork.TestResultRepository.All.FirstOrDefault(e => e.TestUid == uid);
		}

		private IQueryable<TestResultEntity> OfDevice(DeviceId device)
		{
			var typeName = device.Type.ToString();
			var serial = device.Serial;
			var tests = _unitOfWork.TestResultRepository.All.Where(e => e.DeviceTypeName == typeName);
			return string.IsNullOrEmpty(serial) ? tests : tests.Where(e => e.DeviceId == serial);
		}

		private IQueryable<TestResultEntity> Waiting()
		{
			return _unitOfWork.TestResultRepository.All.Where(e => !e.IsSynchronized && e.TestResultsJsonSerialized != null);
		}

		private TestDetails ToDetails(TestResultEntity entity)
		{
			var details = Mapper.Map<TestDetails>(entity);
			var photos = LocalStorageConvert.Base64FileNamesFromTestResultEntity(entity);
			if (photos?.Count > 0)
			{
				details.PhotosBase64 = photos.Select(name => Convert.ToBase64String(_photos.Load(name).Body)).ToList();
			}
			return details;
		}

		/// <summary>
		/// A failed save leaves nothing pending for the next one.
		/// </summary>
		private void Save()
		{
			try
			{
				_unitOfWork.Save();
			}
			catch (Exception)
			{
				_unitOfWork.Refresh();
				throw;
			}
		}
	}
}
