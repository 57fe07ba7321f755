/*
 * Converts radon, temperature and pressure levels between the imperial and metric systems of
 * UnitsOfMeasure, and formats radon levels as text. Each ToUnitOfMeasure returns its input
 * unchanged when it is already in the target system, and otherwise builds a new level in the other
 * unit. Each ToImperial passes Imperial to it.
 */
using System.Globalization;

namespace Spruce.BusinessLayer
{
    public static class RadonUnitsOfMeasureConverters
    {
        /// <summary>
        /// One pCi/L is 37 Bq/m3.
        /// </summary>
        public const double BqM3PerPicoCuriesPerLiter = 37.0;

        public static UnitsOfMeasure GetUnitOfMeasure(RadonLevel level)
        {
            // Any radon unit other than BqM3 counts as imperial.
            return level.Unit == RadonUnit.BqM3 ? UnitsOfMeasure.Metric : UnitsOfMeasure.Imperial;
        }

        public static RadonLevel ToUnitOfMeasure(RadonLevel level, UnitsOfMeasure unitsOfMeasure)
        {
            if (GetUnitOfMeasure(level) == unitsOfMeasure)
            {
                return level;
            }

            // Example: 4 pCi/L to metric gives 4 × 37 = 148 Bq/m3, and 148 Bq/m3 to imperial gives
            // 148 / 37 = 4 pCi/L.
            return unitsOfMeasure == UnitsOfMeasure.Metric
                ? new RadonLevel(level.Measure * BqM3PerPicoCuriesPerLiter, RadonUnit.BqM3)
                : new RadonLevel(level.Measure / BqM3PerPicoCuriesPerLiter, RadonUnit.PicoCuriesPerLiter);
        }

        public static RadonLevel ToImperial(this RadonLevel level)
        {
            return ToUnitOfMeasure(level, UnitsOfMeasure.Imperial);
        }

        /// <summary>
        /// pCi/L with one decimal, Bq/m3 as a whole number.
        /// </summary>
        public static string ToDisplayString(RadonLevel level)
        {
            // Invariant culture keeps a dot as the decimal sign on any locale: 148.6 Bq/m3 shows
            // as "149 Bq/m3", and 4.04 pCi/L as "4.0 pCi/L".
            return level.Unit == RadonUnit.BqM3
                ? level.Measure.ToString("0", CultureInfo.InvariantCulture) + " Bq/m3"
                : level.Measure.ToString("0.0", CultureInfo.InvariantCulture) + " pCi/L";
        }
    }

    public static class TemperatureUnitsOfMeasureConverters
    {
        public static TemperatureLevel ToUnitOfMeasure(TemperatureLevel level, UnitsOfMeasure unitsOfMeasure)
        {
            // Celsius stands for metric and F for imperial, so the level is then compared unit to
            // unit.
            var unit = unitsOfMeasure == UnitsOfMeasure.Metric ? TemperatureUnit.Celsius : TemperatureUnit.F;
            if (level.Unit == unit)
            {
                return level;
            }

            // Example: 68 F gives (68 − 32) × 5 / 9 = 20 C, and 20 C gives 20 × 9 / 5 + 32 = 68 F.
            return unit == TemperatureUnit.Celsius
                ? new TemperatureLevel((level.Measure - 32.0) * 5.0 / 9.0, TemperatureUnit.Celsius)
                : new TemperatureLevel(level.Measure * 9.0 / 5.0 + 32.0, TemperatureUnit.F);
        }

        public static TemperatureLevel ToImperial(this TemperatureLevel level)
        {
            return ToUnitOfMeasure(level, UnitsOfMeasure.Imperial);
        }
    }

    public static class PressureUtitsOfMeasureConverters
    {
        /// <summary>
        /// One kPa is 0.2953 inches of mercury.
        /// </summary>
        public const double InchesOfMercuryPerKilopascal = 0.2953;

        public static PressureLevel ToUnitOfMeasure(PressureLevel level, UnitsOfMeasure unitsOfMeasure)
        {
            var unit = unitsOfMeasure == UnitsOfMeasure.Metric ? PressureUnit.Kilopascals : PressureUnit.InchesOfMercury;
            if (level.Unit == unit)
            {
                return level;
            }

            // Example: 29.53 inHg / 0.2953 = 100 kPa, and 100 kPa × 0.2953 = 29.53 inHg.
            return unit == PressureUnit.Kilopascals
                ? new PressureLevel(level.Measure / InchesOfMercuryPerKilopascal, PressureUnit.Kilopascals)
                : new PressureLevel(level.Measure * InchesOfMercuryPerKilopascal, PressureUnit.InchesOfMercury);
        }
    }
}
