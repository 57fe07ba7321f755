/*
 * Keeps test results and devices in memory behind the IUnitOfWork interface. The unit of work owns
 * one repository of each kind. It passes Save and Refresh on to the test result repository only,
 * so device changes take effect at once. The test result repository edits a working list, while
 * All reads a separately held saved list. It records inserts and updates so that Save can stamp
 * their times.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Spruce.DataLayer;
using Spruce.DataLayer.Model;
using System.Diagnostics;
using Spruce.BusinessLayer.Model.Exceptions;

namespace Spruce.Mocks
{
	/// <summary>
	/// Mock class for IUnitOfWork.
	/// </summary>
	public class MockUnitOfWork: IUnitOfWork
	{
		/// <summary>
		/// Each unit of work starts with empty repositories, so separate instances share no data.
		/// </summary>
		private MockTestResultRepository testResultRep = new MockTestResultRepository();
        private MockUserDeviceRepository usedDeviceRep = new MockUserDeviceRepository();

		/// <summary>
		/// Constructor.
		/// </summary>
		public MockUnitOfWork()
		{
		}

		public IRepository<TestResultEntity> TestResultRepository
		{
			get { return testResultRep; }
		}

        public IRepository<DeviceEntity> UsedDeviceRepository
        {
            get { return usedDeviceRep; }
        }
		/// <summary>
		/// Makes all data go away.
		/// </summary>
		public void Dispose()
		{
			// Only the test result repository is dropped, so afterwards TestResultRepository
			// returns null while the device repository keeps its contents.
			testResultRep = null;
		}

		/// <summary>
		/// Forgets all uncommitted changes.
		/// </summary>
		public void Refresh()
		{
			// test results
			testResultRep.Refresh();
		}

		/// <summary>
		/// Saves all changes.
		/// </summary>
		public void Save()
		{
			// test results
			testResultRep.Save();
		}



		#region MockRepositories

         /// <summary>
         /// Insert, Update and Delete(entity) identify a device by the pair of DeviceType and
         /// Serial; only FindById and Delete(long) look at Id.
         /// </summary>
         internal class MockUserDeviceRepository : IRepository<DeviceEntity>
        {
            List<DeviceEntity> _devices = new List<DeviceEntity>();
             public IQueryable<DeviceEntity> All
            {
                get
                {
                    return _devices.AsQueryable();
                }
            }

            public void Delete(DeviceEntity entity)
            {
                var res = All
                    .Where(x => x.DeviceType == entity.DeviceType && x.Serial == entity.Serial)
                    .FirstOrDefault();
                if(res == null)
                {
                    throw new BusinessAssertionException("Does not exist");
                }
                _devices.Remove(res);
            }
            public void Delete(long id)
            {
                var res = All
                    .Where(x => x.Id == id)
                    .FirstOrDefault();
                if (res == null)
                {
                    throw new BusinessAssertionException("Does not exist");
                }
                _devices.Remove(res);
            }

            /// <summary>
            /// Returns null when no device has the id.
            /// </summary>
            public DeviceEntity FindById(long id)
            {

                return All
                    .Where(x => x.Id == id)
                    .FirstOrDefault();
            }


            public void Insert(DeviceEntity entity)
            {
                var res = All
                    .Where(x => x.DeviceType == entity.DeviceType && x.Serial == entity.Serial)
                    .FirstOrDefault();
                // A second device with the same type and serial is refused with
                // BusinessAssertionException, so the list holds at most one entry per pair.
                if (res != null)
                {
                    throw new BusinessAssertionException("Already exists");
                }
                // Created and Modified get the same UTC instant. Id is not assigned here, so it
                // stays whatever the caller set.
                entity.Created = entity.Modified = DateTime.UtcNow;

                _devices.Add(entity);
            }

            public void Update(DeviceEntity entity)
            {
                var res = All
                    .Where(x => x.DeviceType == entity.DeviceType && x.Serial == entity.Serial)
                    .FirstOrDefault();

                if (res == null)
                {
                    throw new BusinessAssertionException("Does not exist");
                }
                // Only the name is copied onto the stored entity; other fields of the argument are
                // ignored.
                res.DeviceName = entity.DeviceName;
                res.Modified = DateTime.UtcNow;
            }
        }

		/// <summary>
		/// Changes go to data at once, while All reads oldData, so an insert shows in All only
		/// after Save copies data into oldData.
		/// </summary>
		internal class MockTestResultRepository : IRepository<TestResultEntity>
		{
			/// <summary>
			/// Returns all test results stored.
			/// </summary>
			public IQueryable<TestResultEntity> All
			{
				get { return oldData.AsQueryable(); }
			}

			/// <summary>
			/// Deletes entity from the database.
			/// </summary>
			/// <param name="entity">The entity to be deleted.</param>
			public void Delete(TestResultEntity entity)
			{
				var e = FindById(entity.Id);
				// The assert fires only in debug builds. Otherwise a missing id hands Remove a
				// null, which List.Remove answers with false and no change.
				Debug.Assert(e != null, "Delete: entity with id is not found");
				data.Remove(e);
			}
			/// <summary>
			/// Deletes entity with given id from the database.
			/// </summary>
			/// <param name="id">The id of to be deleted.</param>
			public void Delete(long id)
			{
				var e = FindById(id);
				Debug.Assert(e != null, "Delete: entity with id is not found");
				data.Remove(e);
			}

			/// <summary>
			/// Returns the entity with given id.
			/// </summary>
			/// <param name="id">The id of entity to be returned.</param>
			public TestResultEntity FindById(long id)
			{
				return data.Where(x => x.Id == id).FirstOrDefault();
			}

			/// <summary>
			/// Inserts new entity to the database.
			/// </summary>
			/// <param name="entity">The entity to be inserted.</param>
			public  void Insert(TestResultEntity entity)
			{
				// The lock makes reading the highest id and adding the entity one step, so two
				// concurrent inserts cannot get the same id; no other member takes it.
				lock (sync)
				{
					// Ids continue from the largest present: an empty list gives 0 + 1 = 1, and
					// ids 1, 2 and 5 give 6. Any Id already on the entity is overwritten.
					long id = data.Count > 0 ? data.Max(x => x.Id) : 0;
					entity.Id = id + 1;
					data.Add(entity);
					// Remembered so that Save can stamp Created and Modified.
					insertedData.Add(entity);
				}
			}

			/// <summary>
			/// Updates the entity in the database.
			/// </summary>
			/// <param name="entity">The entity to be updated.</param>
			public  void Update(TestResultEntity entity)
			{
				var d = FindById(entity.Id);
				Debug.Assert(d != null, "Update: entity with id is not found");
				// Only the details JSON, the raw results and the user uid are copied, and the
				// stored entity is changed in place.
				d.TestDetailsJsonSerialized = entity.TestDetailsJsonSerialized;
                d.TestResultsRaw = entity.TestResultsRaw;
                d.UserUid = entity.UserUid;
				// An entity updated twice is listed twice, which only means Save stamps it twice.
				updatedData.Add(d);
			}

			/// <summary>
			/// Saves all changes
			/// </summary>
			internal void Save()
			{
				// timestamp changes
				foreach (var e in updatedData)
				{
					// Each updated entity gets its own reading of UtcNow. The list is then cleared
					// so the next Save stamps only newer changes.
					e.Modified = DateTime.UtcNow;
				}
				updatedData.Clear();
				foreach (var e in insertedData)
				{
					// Inserts are stamped after updates, so an entity both inserted and updated
					// ends with Created equal to Modified.
					var dt = DateTime.UtcNow;
					e.Created = dt;
					e.Modified = dt;
				}
				insertedData.Clear();
				// The saved list is a copy, so later changes to data stay out of All until the next
				// Save.
				oldData = new List<TestResultEntity>(data);
			}

			/// <summary>
			/// Cleans up changes.
			/// </summary>
			internal void Refresh()
			{
				// Points data back at a copy of the saved list. The pending insert and update
				// lists are not cleared here, so a later Save still stamps those entities.
				data = new List<TestResultEntity>(oldData);
			}

			// data
			List<TestResultEntity> data = new List<TestResultEntity>();
			// saved data
			List<TestResultEntity> oldData = new List<TestResultEntity>();
			// updated data
			List<TestResultEntity> updatedData = new List<TestResultEntity>();
			// inserted data
			List<TestResultEntity> insertedData = new List<TestResultEntity>();
			// sync object
			object sync = new object();
		}
		#endregion
	}
}
