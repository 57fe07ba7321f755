/*
 * Defines measured values paired with units: a generic base with value equality, plus radon,
 * temperature, humidity and pressure subclasses. Radon, temperature and pressure levels take
 * either an explicit unit, through the constructor Newtonsoft JSON is told to use, or a
 * UnitsOfMeasure that picks the metric unit or the other one. Measure and unit are get-only, so a
 * level does not change once built.
 */
using Newtonsoft.Json;

namespace Spruce.BusinessLayer
{
    /// <summary>
    /// A measured value with its unit. Levels compare by value and unit.
    /// </summary>
    public abstract class Level<TUnit> where TUnit : struct
    {
        protected Level(double measure, TUnit unit)
        {
            Measure = measure;
            Unit = unit;
        }

        public double Measure { get; }

        public TUnit Unit { get; }

        public override bool Equals(object obj)
        {
            var other = obj as Level<TUnit>;
            // The GetType check stops a derived class from equalling its base. Measures compare
            // exactly, so 20.0 and 20.000001 differ.
            return other != null && other.GetType() == GetType() && Measure.Equals(other.Measure) && Unit.Equals(other.Unit);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Kept consistent with Equals: an equal measure and unit give an equal hash.
                return (Measure.GetHashCode() * 397) ^ Unit.GetHashCode();
            }
        }

        public override string ToString()
        {
            // The measure is formatted with the current culture, followed by the unit's enum name,
            // e.g. "4.2 PicoCuriesPerLiter".
            return Measure + " " + Unit;
        }
    }

    public class RadonLevel : Level<RadonUnit>
    {
        [JsonConstructor]
        public RadonLevel(double measure, RadonUnit unit = RadonUnit.PicoCuriesPerLiter) : base(measure, unit)
        {
        }

        /// <summary>
        /// Metric gives BqM3; any other UnitsOfMeasure value gives PicoCuriesPerLiter.
        /// </summary>
        public RadonLevel(double measure, UnitsOfMeasure unitsOfMeasure)
            : this(measure, unitsOfMeasure == UnitsOfMeasure.Metric ? RadonUnit.BqM3 : RadonUnit.PicoCuriesPerLiter)
        {
        }
    }

    public class TemperatureLevel : Level<TemperatureUnit>
    {
        [JsonConstructor]
        public TemperatureLevel(double measure, TemperatureUnit unit = TemperatureUnit.F) : base(measure, unit)
        {
        }

        /// <summary>
        /// Metric gives Celsius; any other value gives F.
        /// </summary>
        public TemperatureLevel(double measure, UnitsOfMeasure unitsOfMeasure)
            : this(measure, unitsOfMeasure == UnitsOfMeasure.Metric ? TemperatureUnit.Celsius : TemperatureUnit.F)
        {
        }
    }

    public class HumidityLevel : Level<HumidityUnit>
    {
        public HumidityLevel(double measure, HumidityUnit unit = HumidityUnit.RelativeHumidityPercent) : base(measure, unit)
        {
        }
    }

    public class PressureLevel : Level<PressureUnit>
    {
        /// <summary>
        /// Unlike the other levels, this constructor gives the unit no default.
        /// </summary>
        [JsonConstructor]
        public PressureLevel(double measure, PressureUnit unit) : base(measure, unit)
        {
        }

        public PressureLevel(double measure, UnitsOfMeasure unitsOfMeasure)
            : this(measure, unitsOfMeasure == UnitsOfMeasure.Metric ? PressureUnit.Kilopascals : PressureUnit.InchesOfMercury)
        {
        }
    }
}
