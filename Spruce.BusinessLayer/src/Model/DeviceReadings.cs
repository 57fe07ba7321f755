/*
 * Holds one test's result as a plain settable object, filled in by
 * DeviceReadingsBuilder.ToReadings. The *Presented flags tell which optional values the hourly
 * rows carry. Avg, Min and Max are radon levels, and the Average* values are means of the hourly
 * climate values, null when no hour has them.
 */
using System;
using System.Collections.Generic;
using Spruce.DataLayer;

namespace Spruce.BusinessLayer
{
    /// <summary>
    /// What a monitor reported for one test: its identity, the hourly readings and the totals.
    /// </summary>
    public class DeviceReadings
    {
        public DeviceType DeviceType { get; set; }

        public string OriginalDeviceName { get; set; }

        public string Version { get; set; }

        public string Serial { get; set; }

        public string TestId { get; set; }

        public string Tag { get; set; }

        public int? Delay { get; set; }

        public DateTimeOffset? TestStart { get; set; }

        public DateTimeOffset? TestEnd { get; set; }

        public IList<HourRow> HourReadings { get; set; }

        /// <summary>
        /// Computed on each read rather than stored: 24 rows give 24, and a null list gives zero.
        /// </summary>
        public int HoursRecorded => HourReadings?.Count ?? 0;

        public bool TemperaturePresented { get; set; }

        public bool HumidityPresented { get; set; }

        public bool PressurePresented { get; set; }

        public bool AlphaPresented { get; set; }

        public RadonLevel Avg { get; set; }

        public RadonLevel Min { get; set; }

        public RadonLevel Max { get; set; }

        public TemperatureLevel AverageTemperature { get; set; }

        public HumidityLevel AverageRelativeHumidity { get; set; }

        public PressureLevel AverageBarometricPressure { get; set; }
    }
}
