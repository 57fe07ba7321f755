using System;

namespace Spruce.BusinessLayer
{
    /// <summary>
    /// Identifies a test kept by the program: its local Uid and the device it runs on.
    /// </summary>
    public class TestId
    {
        public string Uid { get; set; }

        public DeviceId Device { get; set; }

        public static TestId NewId()
        {
            return new TestId { Uid = Guid.NewGuid().ToString() };
        }

        public override bool Equals(object obj)
        {
            var other = obj as TestId;
            return other != null && string.Equals(Uid, other.Uid) && Equals(Device, other.Device);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                return ((Uid?.GetHashCode() ?? 0) * 397) ^ (Device?.GetHashCode() ?? 0);
            }
        }

        public override string ToString()
        {
            return Device + "/" + Uid;
        }
    }
}
