/*
 * Holds the result of one test download: the hourly reading rows, flags for whether temperature
 * and humidity readings are present, the radon average, maximum and minimum, and the test, serial
 * and version identifiers.
 */
using System.Collections.Generic;
using Spruce.BusinessLayer;
using Spruce.DataLayer;

namespace GarvoNix.Core
{
    public class BelnoDorTestResults
    {
        public int Delay { get; set; }
        public List<HourRow> HourReadings { get; set; }
        public bool TemperaturePresented { get; set; }
        public bool HumidityPresented { get; set; }
        public RadonLevel Avg { get; set; }
        public RadonLevel Max { get; set; }
        public RadonLevel Min { get; set; }
        public string TestId { get; set; }
        public string Serial { get; set; }
        public string Version { get; set; }

        
    }
}
