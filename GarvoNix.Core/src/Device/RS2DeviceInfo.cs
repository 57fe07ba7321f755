/*
 * Immutable snapshot of an RS2 device's status, compared by value. Changes are made by building a
 * new instance: Clone, CloneDisconnect and CloneQc each copy an existing IDevice while replacing a
 * chosen group of fields. Equals and GetHashCode treat two snapshots holding the same twelve
 * values as equal.
 */
namespace GarvoNix.Core.Device
{
    using System;

    using Spruce.BusinessLayer;
    using Spruce.BusinessLayer.Interfaces;

    public class RS2DeviceInfo : IDevice
    {
        /// <summary>
        /// Device on initial handshake.
        /// </summary>
        public RS2DeviceInfo(DeviceId id, bool handshaked)
        {
            this.Id = id;
            this.Handshaked = handshaked;
        }

        public RS2DeviceInfo(DeviceId id, DeviceIndicators indicators, int batteryLevel, int hoursRecorded, bool testInProgress, string testId, ulong testTimestamp, DateTimeOffset deviceDateTime, string deviceTimeZone, int qcCounter, bool handshaked, bool isBatteryCharing)
        {
            this.Id = id;
            this.Indicators = indicators;
            this.BatteryLevel = batteryLevel;
            this.HoursRecorded = hoursRecorded;
            this.TestInProgress = testInProgress;
            this.TestId = testId;
            this.DeviceUtcDateTime = deviceDateTime;
            this.DeviceTimeZone = deviceTimeZone;
            this.QCCounter = qcCounter;
            this.Handshaked = handshaked;
            this.TestTimestamp = testTimestamp;
            this.IsBatteryCharing = isBatteryCharing;
        }

        public DeviceId Id { get; }

        public DeviceIndicators Indicators { get; }

        public int BatteryLevel { get; }

        public int HoursRecorded { get; }

        public bool TestInProgress { get; }

        public string TestId { get; }

        public ulong TestTimestamp { get; }

        public DateTimeOffset DeviceUtcDateTime { get; }

        public string DeviceTimeZone { get; }

        public int QCCounter { get; }

        public bool IsBatteryCharing { get; }

        public bool Handshaked { get; }

        /// <summary>
        /// Always zeroes HoursRecorded and TestTimestamp. With testInProgress true, it keeps the
        /// indicators and takes testId, falling back to the device's TestId when testId is null.
        /// With false, it uses new DeviceIndicators and a null TestId and ignores any testId
        /// passed, so Clone(d, false, "A") has no test id.
        /// </summary>
        public static RS2DeviceInfo Clone(IDevice device, bool testInProgress, string testId = null)
        {
            return new RS2DeviceInfo(
                device.Id,
                testInProgress ? device.Indicators : new DeviceIndicators(),
                device.BatteryLevel,
                0,
                testInProgress,
                testInProgress ? testId ?? device.TestId : null,
                0,
                device.DeviceUtcDateTime,
                device.DeviceTimeZone,
                device.QCCounter,
                device.Handshaked,
                device.IsBatteryCharing);
        }

        /// <summary>
        /// Keeps indicators, battery, clock, time zone and QC counter, but clears all test fields
        /// and reports neither handshaked nor charging.
        /// </summary>
        public static RS2DeviceInfo CloneDisconnect(IDevice device)
        {
            return new RS2DeviceInfo(
                device.Id,
                device.Indicators,
                device.BatteryLevel,
                0,
                false,
                null,
                0,
                device.DeviceUtcDateTime,
                device.DeviceTimeZone,
                device.QCCounter,
                false,
                false);
        }

        /// <summary>
        /// Copies every value unchanged except the QC counter.
        /// </summary>
        public static RS2DeviceInfo CloneQc(IDevice device, int qcCounter)
        {
            return new RS2DeviceInfo(
                device.Id,
                device.Indicators,
                device.BatteryLevel,
                device.HoursRecorded,
                device.TestInProgress,
                device.TestId,
                device.TestTimestamp,
                device.DeviceUtcDateTime,
                device.DeviceTimeZone,
                qcCounter,
                device.Handshaked,
                device.IsBatteryCharing);
        }
        /// <summary>
        /// Compares all twelve values. Id goes through the static object.Equals, so a null Id on
        /// either side does not throw. DeviceUtcDateTime values count as equal when they mark the
        /// same instant, whatever their offsets.
        /// </summary>
        protected bool Equals(RS2DeviceInfo other)
        {
            return Equals(this.Id, other.Id)
                   && this.Indicators.Equals(other.Indicators)
                   && this.BatteryLevel == other.BatteryLevel
                   && this.HoursRecorded == other.HoursRecorded
                   && this.TestInProgress == other.TestInProgress
                   && string.Equals(this.TestId, other.TestId)
                   && this.TestTimestamp == other.TestTimestamp
                   && this.DeviceUtcDateTime.Equals(other.DeviceUtcDateTime)
                   && string.Equals(this.DeviceTimeZone, other.DeviceTimeZone)
                   && this.QCCounter == other.QCCounter
                   && this.Handshaked == other.Handshaked
                   && this.IsBatteryCharing == other.IsBatteryCharing;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // Requires the exact same runtime type, so an instance of a derived class never equals
            // a plain RS2DeviceInfo.
            if (obj.GetType() != this.GetType()) return false;
            return this.Equals((RS2DeviceInfo)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // ReSharper disable NonReadonlyMemberInGetHashCode
                int hashCode = this.Id != null ? this.Id.GetHashCode() : 0;
                // Mixes the same twelve values that Equals compares, multiplying by 397 before
                // each XOR; unchecked makes the products wrap on overflow even in a checked build.
                // Null references contribute 0, and since every property is get-only, the hash
                // stays fixed for the instance's lifetime.
                hashCode = (hashCode * 397) ^ this.Indicators.GetHashCode();
                hashCode = (hashCode * 397) ^ this.BatteryLevel;
                hashCode = (hashCode * 397) ^ this.HoursRecorded;
                hashCode = (hashCode * 397) ^ this.TestInProgress.GetHashCode();
                hashCode = (hashCode * 397) ^ (this.TestId != null ? this.TestId.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ this.TestTimestamp.GetHashCode();
                hashCode = (hashCode * 397) ^ this.DeviceUtcDateTime.GetHashCode();
                hashCode = (hashCode * 397) ^ (this.DeviceTimeZone != null ? this.DeviceTimeZone.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ this.QCCounter;
                hashCode = (hashCode * 397) ^ this.Handshaked.GetHashCode();
                hashCode = (hashCode * 397) ^ this.IsBatteryCharing.GetHashCode();
                return hashCode;
                // ReSharper restore NonReadonlyMemberInGetHashCode
            }
        }
    }
}
