/*
 * Reads the recorded RS300, RS800 and SN1027 captures through MonitorOutput, which resolves the
 * type and picks the parser, and checks the parsed header, hours, flags, units and summary values.
 * Metric variants are made by editing capture text before parsing. The resolver alone is checked
 * for refusing an empty printout and an unknown model.
 */
using System.Linq;
using System.Text;
using Spruce.BusinessLayer;
using Spruce.BusinessLayer.Exceptions;
using Spruce.DataLayer;
using Spruce.Mocks;
using Spruce.Parser;
using Xunit;

namespace GarvoNix.Tests.Parser
{
    /// <summary>
    /// The RS300, RS800 and SN1027 printouts (the captures that mock mode downloads) through the
    /// resolver, the parser factory and the generated ANTLR parsers.
    /// </summary>
    public class PrintoutParserTests
    {
        [Fact]
        public void Rs300MetricPrintoutParses()
        {
            var r = MonitorOutput.Read(DeviceType.RS300, MockUtils.GetResultsMock(DeviceType.RS300));

            Assert.Equal(DeviceType.RS300, r.DeviceType);
            Assert.Equal("RS300-I", r.OriginalDeviceName);
            Assert.Equal(new[] { "2.14", "300417", "0057" }, new[] { r.Version, r.Serial, r.TestId });
            // Hours are numbered from 1, so HourReadings[5] below is hour 6.
            Assert.Equal(Enumerable.Range(1, 16), r.HourReadings.Select(h => h.Hour));
            AssertFlags(r.HourReadings[5], tamper: false, ac: true, battery: true);
            AssertFlags(r.HourReadings[10], tamper: true, ac: false, battery: false);
            Assert.Equal(new RadonLevel(118, RadonUnit.BqM3), r.HourReadings[0].RadonLevel);
            Assert.Equal(38, r.HourReadings[0].Alpha);
            // The minimum equals the first hour's 118, and all three are in Bq/m3.
            Assert.Equal(new[] { 149.4, 118, 189 }, new[] { r.Avg, r.Min, r.Max }.Select(l => l.Measure));
            Assert.Equal(RadonUnit.BqM3, r.Avg.Unit);
        }

        [Fact]
        public void Rs800PrintoutParsesWithDelayTemperatureAndHumidity()
        {
            var r = MonitorOutput.Read(DeviceType.RS800, MockUtils.GetResultsMock(DeviceType.RS800));

            Assert.Equal(DeviceType.RS800, r.DeviceType);
            Assert.Equal(new[] { "RS800", "800233", "0112", "4471" }, new[] { r.OriginalDeviceName, r.Serial, r.TestId, r.Tag });
            Assert.Equal(12, r.Delay);
            Assert.Equal(Enumerable.Range(1, 18), r.HourReadings.Select(h => h.Hour));
            AssertFlags(r.HourReadings[2], tamper: true, ac: false, battery: false);
            AssertFlags(r.HourReadings[13], tamper: false, ac: true, battery: true);
            var first = r.HourReadings[0];
            // This capture reads in pCi/L with Fahrenheit temperatures, unlike the metric RS300.
            Assert.Equal(new RadonLevel(1.7, RadonUnit.PicoCuriesPerLiter), first.RadonLevel);
            Assert.Equal(new TemperatureLevel(68.2, TemperatureUnit.F), first.Temperature);
            Assert.Equal(new HumidityLevel(48), first.Humidity);
            Assert.Equal(new[] { 2.8, 1.7, 3.9 }, new[] { r.Avg, r.Min, r.Max }.Select(l => l.Measure));
        }

        [Fact]
        public void Sn1027PrintoutParsesCellsIntoHours()
        {
            var r = MonitorOutput.Read(DeviceType.SN1027, MockUtils.GetResultsMock(DeviceType.SN1027));

            Assert.Equal(DeviceType.SN1027, r.DeviceType);
            Assert.Equal("ACME RADON TESTING SPRINGFIELD, IL", r.Tag);
            Assert.Null(r.Serial);
            Assert.Null(r.TestId);
            Assert.Equal(Enumerable.Range(1, 20), r.HourReadings.Select(h => h.Hour));
            // "T" marks a temperature fault (tamper), "P" an interval fault (AC).
            AssertFlags(r.HourReadings[5], tamper: true, ac: false, battery: false);
            // A row can carry the AC flag while its battery flag stays false.
            AssertFlags(r.HourReadings[12], tamper: false, ac: true, battery: false);
            Assert.Equal(new RadonLevel(1.2, RadonUnit.PicoCuriesPerLiter), r.HourReadings[0].RadonLevel);
            Assert.Equal(new RadonLevel(1.8, RadonUnit.PicoCuriesPerLiter), r.Avg);
        }

        [Fact]
        public void MetricRs800AndSn1027PrintoutsReadInBqM3()
        {
            // Renaming the model with the -I suffix and setting a 24-hour delay turns the RS800
            // capture metric: Bq/m3 and Celsius.
            var rs800 = MonitorOutput.Read(DeviceType.RS800, Edit(DeviceType.RS800,
                "BelnoDor RS800", "BelnoDor RS800-I", "12 HR. DELAY", "24 HR. DELAY"));
            // For the SN1027, changing the unit text alone is enough to switch the unit.
            var sn1027 = MonitorOutput.Read(DeviceType.SN1027, Edit(DeviceType.SN1027, "pCi/l", "Bq/m3"));

            Assert.Equal(24, rs800.Delay);
            Assert.Equal(RadonUnit.BqM3, rs800.HourReadings[0].RadonLevel.Unit);
            Assert.Equal(TemperatureUnit.Celsius, rs800.HourReadings[0].Temperature.Unit);
            Assert.Equal(RadonUnit.BqM3, sn1027.Avg.Unit);
        }

        [Fact]
        public void EmptyPrintoutAndUnknownModelAreRefused()
        {
            var noData = Encoding.UTF8.GetBytes("No data to print.\r\n");
            var unknown = Encoding.UTF8.GetBytes("Acme RX9\r\nVERSION 1.0\r\n");

            // The two refusals raise different exceptions, so these asserts also tell apart which
            // check failed.
            Assert.Throws<NoDataException>(() => new BelnoDorDeviceTypeResolver().Resolve(noData));
            Assert.Throws<BusinessLayerException>(() => new BelnoDorDeviceTypeResolver().Resolve(unknown));
        }

        /// <summary>
        /// Replacements come in old/new pairs applied in order, each to the text left by the one
        /// before; an odd count throws on the missing new value.
        /// </summary>
        private static byte[] Edit(DeviceType type, params string[] replacements)
        {
            var text = Encoding.UTF8.GetString(MockUtils.GetResultsMock(type));
            for (var i = 0; i < replacements.Length; i += 2)
            {
                text = text.Replace(replacements[i], replacements[i + 1]);
            }
            return Encoding.UTF8.GetBytes(text);
        }

        private static void AssertFlags(HourRow row, bool tamper, bool ac, bool battery)
        {
            // Compares all three flags at once, so a failure shows the whole triple.
            Assert.Equal(new[] { tamper, ac, battery }, new[] { row.Tamper, row.AC, row.Battery });
        }
    }
}
