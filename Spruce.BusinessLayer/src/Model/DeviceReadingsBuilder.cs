/*
 * Gathers a test's fields and hourly rows, then ToReadings turns them into a DeviceReadings. Rows
 * may be added in any order with either AddReading overload. ToReadings sorts a copy by hour and
 * leaves the builder's list untouched, so it can be called again after more rows are added. The
 * temperature and humidity flags can be set by the caller or follow from any row having the value;
 * the pressure and alpha flags follow from the rows only.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Spruce.DataLayer;

namespace Spruce.BusinessLayer
{
    /// <summary>
    /// Collects the readings of a printout or a stored test, then builds DeviceReadings with the
    /// readings in hour order, the flags telling which values the monitor reported, and the averages
    /// of the hourly temperature, humidity and pressure.
    /// </summary>
    public class DeviceReadingsBuilder
    {
        /// <summary>
        /// Rows in the order they were added; rows sharing the same hour are kept as separate rows.
        /// </summary>
        private readonly List<HourRow> _readings = new List<HourRow>();

        public DeviceType DeviceType { get; set; }

        public string OriginalDeviceName { get; set; }

        public string Version { get; set; }

        public string Serial { get; set; }

        public string TestId { get; set; }

        public string Tag { get; set; }

        public int? Delay { get; set; }

        public bool TemperaturePresented { get; set; }

        public bool HumidityPresented { get; set; }

        public RadonLevel Avg { get; set; }

        public RadonLevel Min { get; set; }

        public RadonLevel Max { get; set; }

        /// <summary>
        /// Climate values default to null and alpha to zero, which ToReadings reads as not reported
        /// for that hour.
        /// </summary>
        public void AddReading(int hour, bool tamper, bool ac, bool battery, RadonLevel radonLevel,
            TemperatureLevel temperature = null, HumidityLevel humidity = null, PressureLevel pressure = null, int alpha = 0)
        {
            AddReading(new HourRow
            {
                Hour = hour,
                Tamper = tamper,
                AC = ac,
                Battery = battery,
                RadonLevel = radonLevel,
                Temperature = temperature,
                Humidity = humidity,
                Pressure = pressure,
                Alpha = alpha
            });
        }

        public void AddReading(HourRow row)
        {
            _readings.Add(row);
        }

        public DeviceReadings ToReadings()
        {
            // OrderBy is stable, so rows sharing an hour keep the order they were added in.
            // AlphaPresented becomes true only when some row has a non-zero alpha.
            return new DeviceReadings
            {
                DeviceType = DeviceType,
                OriginalDeviceName = OriginalDeviceName,
                Version = Version,
                Serial = Serial,
                TestId = TestId,
                Tag = Tag,
                Delay = Delay,
                Avg = Avg,
                Min = Min,
                Max = Max,
                HourReadings = _readings.OrderBy(r => r.Hour).ToList(),
                TemperaturePresented = TemperaturePresented || _readings.Any(r => r.Temperature != null),
                HumidityPresented = HumidityPresented || _readings.Any(r => r.Humidity != null),
                PressurePresented = _readings.Any(r => r.Pressure != null),
                AlphaPresented = _readings.Any(r => r.Alpha != 0),
                AverageTemperature = Average<TemperatureLevel, TemperatureUnit>(r => r.Temperature, (m, u) => new TemperatureLevel(m, u)),
                AverageRelativeHumidity = Average<HumidityLevel, HumidityUnit>(r => r.Humidity, (m, u) => new HumidityLevel(m, u)),
                AverageBarometricPressure = Average<PressureLevel, PressureUnit>(r => r.Pressure, (m, u) => new PressureLevel(m, u))
            };
        }

        /// <summary>
        /// The mean of one value over the hours that have it, in the unit of its first hour; null when none has it.
        /// </summary>
        private TLevel Average<TLevel, TUnit>(Func<HourRow, TLevel> value, Func<double, TUnit, TLevel> level)
            where TLevel : Level<TUnit> where TUnit : struct
        {
            // Hours without the value are skipped rather than counted as zero.
            var given = _readings.Select(value).Where(l => l != null).ToList();
            // Example: temperatures of 68 F, null and 70 F average to 69 F. The result takes the
            // unit of the first row that has the value.
            return given.Count == 0 ? null : level(given.Average(l => l.Measure), given[0].Unit);
        }
    }
}
