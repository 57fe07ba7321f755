/*
 * Describes which test-details screen to open as a device id plus an optional test id, with value
 * equality so matching descriptions compare and hash alike.
 */
using Spruce.BusinessLayer;

namespace GarvoNix.Core.ViewModel
{
    public class EditTestDetailsNavigationInfo
    {
        public DeviceId DeviceId { get; set; }
        public TestId TestId { get; set; }

        public static EditTestDetailsNavigationInfo createNavationInfoForTest(TestDetails details)
        {
            return new EditTestDetailsNavigationInfo { DeviceId = details.DeviceId, TestId = details.Id };
        }

        /// <summary>
        /// TestId stays null, which is what separates a new-test request from one built from
        /// existing details.
        /// </summary>
        public static EditTestDetailsNavigationInfo NewTest(DeviceId deviceId)
        {
            return new EditTestDetailsNavigationInfo { DeviceId = deviceId };
        }

        protected bool Equals(EditTestDetailsNavigationInfo other)
        {
            return Equals(DeviceId, other.DeviceId) && Equals(TestId, other.TestId);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // Requiring the exact runtime type means a derived-class instance never equals a base
            // instance, keeping Equals symmetric.
            if (obj.GetType() != GetType()) return false;
            return Equals((EditTestDetailsNavigationInfo)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Null parts hash as 0 and unchecked lets the multiply wrap on overflow; for
                // example, both parts null gives (0 * 397) ^ 0 = 0.
                return ((DeviceId != null ? DeviceId.GetHashCode() : 0) * 397) ^ (TestId != null ? TestId.GetHashCode() : 0);
            }
        }

        public override string ToString()
        {
            return $"{nameof(DeviceId)}: {DeviceId}, {nameof(TestId)}: {TestId}";
        }
    }
}
