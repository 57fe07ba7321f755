using Spruce.DataLayer;

namespace Spruce.BusinessLayer
{
    /// <summary>
    /// Identifies a monitor by its type and serial number. The Old*Stub values stand for the groups
    /// of passive monitors, whose serial is known only once a printout is read.
    /// </summary>
    public class DeviceId
    {
        public static readonly DeviceId OldRS300Stub = new DeviceId(DeviceType.RS300, string.Empty);
        public static readonly DeviceId OldRS800Stub = new DeviceId(DeviceType.RS800, string.Empty);
        public static readonly DeviceId OldSunNuclearStub = new DeviceId(DeviceType.SN1027, string.Empty);
        public static readonly DeviceId OldBelnoDorStub = new DeviceId(DeviceType.RS2, string.Empty);

        public DeviceId(DeviceType type, string serial)
        {
            Type = type;
            Serial = serial;
        }

        public DeviceType Type { get; }

        public string Serial { get; }

        /// <summary>
        /// RS2-family monitors talk to the program; the others only print.
        /// </summary>
        public bool IsActive => Type.IsRS2();

        public override bool Equals(object obj)
        {
            var other = obj as DeviceId;
            return other != null && Type == other.Type && string.Equals(Serial, other.Serial);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                return ((int)Type * 397) ^ (Serial?.GetHashCode() ?? 0);
            }
        }

        public override string ToString()
        {
            return Type + ":" + Serial;
        }
    }
}
