namespace Spruce.BusinessLayer
{
    /// <summary>
    /// The tester's choice of units: pCi/L, F and inHg, or Bq/m3, C and kPa.
    /// </summary>
    public enum UnitsOfMeasure
    {
        Imperial,
        Metric
    }

    public enum RadonUnit
    {
        PicoCuriesPerLiter,
        BqM3
    }

    public enum TemperatureUnit
    {
        F,
        Celsius
    }

    public enum HumidityUnit
    {
        RelativeHumidityPercent
    }

    public enum PressureUnit
    {
        InchesOfMercury,
        Kilopascals
    }
}
