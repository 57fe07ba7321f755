/*
 * Holds device information for entries not backed by a live device, such as registry placeholders.
 * Everything except Handshaked and QCCounter is fixed at construction. Neither constructor sets
 * TestTimestamp or IsBatteryCharing, so they always read 0 and false.
 */
namespace GarvoNix.Core.Device
{
    using System;

    using Spruce.BusinessLayer;
    using Spruce.BusinessLayer.Interfaces;

    public class PseudoDeviceInfo : IDevice
    {
        /// <summary>
        /// Only the id is set; every other property keeps its default, and Handshaked starts false.
        /// </summary>
        public PseudoDeviceInfo(DeviceId id)
        {
            this.Id = id;
        }

        public PseudoDeviceInfo(
            DeviceId id,
            DeviceIndicators indicators,
            int batteryLevel,
            int hoursRecorded,
            bool testInProgress,
            string testId,
            string calibrationNumber)
        {
            this.Id = id;
            this.Indicators = indicators;
            this.BatteryLevel = batteryLevel;
            this.HoursRecorded = hoursRecorded;
            this.TestInProgress = testInProgress;
            this.TestId = testId;
            this.CalibrationNumber = calibrationNumber;
            // The clock fields are stamped with this machine's current local time and time-zone
            // id, not with values read from a device.
            this.DeviceUtcDateTime = DateTimeOffset.Now;
            this.DeviceTimeZone = TimeZoneInfo.Local.Id;
        }

        public DeviceId Id { get; }

        public DeviceIndicators Indicators { get; }

        public int BatteryLevel { get; }

        public int HoursRecorded { get; }

        public bool TestInProgress { get; }

        public string TestId { get; }

        public ulong TestTimestamp { get; }

        public string CalibrationNumber { get; }

        public DateTimeOffset DeviceUtcDateTime { get; }

        public string DeviceTimeZone { get; }

        public bool IsBatteryCharing { get; }

        public bool Handshaked { get; set; } = false;

        public int QCCounter { get; set; } = 0;
    }
}
