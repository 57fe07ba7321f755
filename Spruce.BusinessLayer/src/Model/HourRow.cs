namespace Spruce.BusinessLayer
{
    /// <summary>
    /// One hourly reading of a monitor, with its tamper, AC power and battery flags.
    /// </summary>
    public class HourRow
    {
        public int Hour { get; set; }

        public bool Tamper { get; set; }

        public bool AC { get; set; }

        public bool Battery { get; set; }

        public RadonLevel RadonLevel { get; set; }

        public TemperatureLevel Temperature { get; set; }

        public HumidityLevel Humidity { get; set; }

        public PressureLevel Pressure { get; set; }

        public int Alpha { get; set; }
    }
}
