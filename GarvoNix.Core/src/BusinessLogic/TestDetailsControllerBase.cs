/*
 * Holds the storage and logger shared with derived controllers and supplies null-argument checks
 * plus a storage lookup that throws when a test is missing. SetExtId saves the changed details
 * immediately under their DeviceId.
 */
using System;
using Spruce.BusinessLayer;
using Spruce.BusinessLayer.Interfaces;

namespace GarvoNix.Core.BusinessLogic
{
    public abstract class TestDetailsControllerBase
    {
        protected readonly ITestResultsStorage _storage;
        protected readonly ILogger _logger;

        public TestDetailsControllerBase(ITestResultsStorage storage, ILogger logger)
        {
            _storage = storage;
            _logger = logger;
        }

        public void SetExtId(string id, TestDetails details)
        {
            details.ExtId = id;
            _storage.SaveDetails(details.DeviceId, details); 
        }

        protected TestDetails GetTestDetails(TestId id)
        {
            CheckTestId(id);

            var details = _storage.GetDetails(id);

            // A null from storage becomes a BusinessLayerException naming the id, so callers never
            // receive null.
            if (details == null)
            {
                throw new BusinessLayerException(string.Format("Test {0} not found!", id));
            }

            return details;
        }

        /// <summary>
        /// Each Check method throws ArgumentNullException with its parameter name when the argument
        /// is null; nothing else is validated.
        /// </summary>
        protected void CheckTestId(TestId id)
        {
            if (id == null)
            {
                throw new ArgumentNullException("id", "TestId shall be presented!");
            }
        }

        protected void CheckDeviceId(DeviceId device)
        {
            if (device == null)
            {
                throw new ArgumentNullException("device", "DeviceId is not presented!");
            }
        }

        protected void CheckTestDetails(TestDetails details)
        {
            if (details == null)
            {
                throw new ArgumentNullException("details", "Details shall be presented!");
            }
        }
    }
}
