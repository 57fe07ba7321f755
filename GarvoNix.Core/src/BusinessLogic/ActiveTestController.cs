/*
 * Resolves tests known to the active device controller, either mapping a device-side test
 * identifier to a TestId or mapping a TestId to its TestDetails. Both lookups read the
 * controller's ActiveTest and CompletedTests afresh on each call, so results follow whatever the
 * controller currently holds.
 */
namespace GarvoNix.Core.BusinessLogic
{
    using System.Collections.Generic;
    using Spruce.BusinessLayer;
    using Spruce.BusinessLayer.Interfaces;

    internal class ActiveTestController
    {
#region Private members

        private IActiveDeviceController _activeDeviceController;
        private List<TestDetails> _cashedTestDetailses;

#endregion

#region Constructor

        public ActiveTestController(IActiveDeviceController activeDeviceController)
        {
            _activeDeviceController = activeDeviceController;
        }

#endregion

#region public members

        /// <summary>
        /// Checks the running test first, then scans completed tests in enumeration order and
        /// returns the first match's Id; returns null when nothing matches or when CompletedTests
        /// is null.
        /// </summary>
        public TestId FindTest(string deviceTestId)
        {
            if (_activeDeviceController.ActiveTest != null && _activeDeviceController.ActiveTest.DeviceTestId.Equals(deviceTestId))
            {
                return _activeDeviceController.ActiveTest.Id;
            }

            if (_activeDeviceController.CompletedTests == null)
            {
                return null;
            }

            foreach (var testDetailse in _activeDeviceController.CompletedTests)
            {
                if (testDetailse.DeviceTestId.Equals(deviceTestId))
                    return testDetailse.Id;
            }

            return null;
        }

        /// <summary>
        /// Uses the same search order as FindTest but matches on TestId and returns the whole
        /// TestDetails object, or null when no test matches.
        /// </summary>
        public TestDetails GetTestDetails(TestId id)
        {
            if (_activeDeviceController.ActiveTest != null && _activeDeviceController.ActiveTest.Id.Equals(id))
            {
                return _activeDeviceController.ActiveTest;
            }

            if (_activeDeviceController.CompletedTests == null)
            {
                return null;
            }

            foreach (var testDetailse in _activeDeviceController.CompletedTests)
            {
                if (testDetailse.Id.Equals(id))
                    return testDetailse;
            }

            return null;
        }

#endregion

    }
}
