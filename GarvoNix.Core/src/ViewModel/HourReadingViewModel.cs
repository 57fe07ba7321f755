/*
 * Turns one HourRow into plain numbers: radon, temperature and pressure go through their unit
 * converters for the given units, humidity keeps its stored measure, and the hour, alpha and flag
 * values are copied as they are.
 */
using Spruce.BusinessLayer;

namespace GarvoNix.Core.ViewModel
{
    /// <summary>
    /// One hour of a test's readings in the tester's units.
    /// </summary>
    public class HourReadingViewModel
    {
        public HourReadingViewModel(HourRow row, UnitsOfMeasure units)
        {
            Hour = row.Hour;
            // A missing reading stays null and the converter is not called; only present values
            // are converted.
            Radon = row.RadonLevel == null ? (double?)null : RadonUnitsOfMeasureConverters.ToUnitOfMeasure(row.RadonLevel, units).Measure;
            Temperature = row.Temperature == null ? (double?)null : TemperatureUnitsOfMeasureConverters.ToUnitOfMeasure(row.Temperature, units).Measure;
            Humidity = row.Humidity?.Measure;
            Pressure = row.Pressure == null ? (double?)null : PressureUtitsOfMeasureConverters.ToUnitOfMeasure(row.Pressure, units).Measure;
            Alpha = row.Alpha;
            Tamper = row.Tamper;
            AC = row.AC;
            Battery = row.Battery;
        }

        public int Hour { get; }

        public double? Radon { get; }

        public double? Temperature { get; }

        public double? Humidity { get; }

        public double? Pressure { get; }

        public int Alpha { get; }

        public bool Tamper { get; }

        public bool AC { get; }

        public bool Battery { get; }
    }
}
