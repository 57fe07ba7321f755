/*
 * Parses an RS800 text report the same way as the RS300 parser, from the generated ANTLR lexer and
 * parser into a DeviceReadingsBuilder. It also reads the delay and tag lines and records
 * temperature and humidity for each reading. The model name decides both the radon and the
 * temperature unit, and those units are applied to every reading and to the totals.
 */
using System.IO;
using System.Diagnostics;
using Antlr4.Runtime;
using Spruce.DataLayer;
using Spruce.BusinessLayer;
using Spruce.BusinessLayer.Interfaces;
using System.Globalization;

using Spruce.Parser.BelnodorRS800;

namespace Spruce.Parser
{
    public class BelnodorRS800DeviceProtocolParser : IDeviceProtocolParser
    {
        ICommonAppSettings _settings;
        public BelnodorRS800DeviceProtocolParser(ICommonAppSettings settings)
        {
            _settings = settings;
        }

        public DeviceReadings Parse(byte[] data)
        {
            var input = new AntlrInputStream(new MemoryStream(data));

            var lexer = new BelnoDorRS800Lexer(input);
            var commonTokens = new CommonTokenStream(lexer);
            var parser = new BelnoDorRS800Parser(commonTokens);
            
            var builder = new DeviceReadingsBuilder();
            builder.DeviceType = DeviceType.RS800;
            
            var result = parser.monitorFile();

            var origName = result.header().model().ID().GetText();

            builder.OriginalDeviceName = origName;

            RadonUnit radonUnit = RadonUnit.PicoCuriesPerLiter;
            TemperatureUnit temperatureUnit = TemperatureUnit.F;
            // An ID ending in "-I" switches both units together to Bq/m3 and Celsius; otherwise
            // they are pCi/L and Fahrenheit.
            if (origName.EndsWith("-I"))
            {
                radonUnit = RadonUnit.BqM3;
                temperatureUnit = TemperatureUnit.Celsius;
            }

            builder.Version = result.header().version().NUMBER().GetText();

            // Child 2 of the serial rule is the value, and Serial stays null if that child is
            // absent.
            builder.Serial = result.header().serial().GetChild(2)?.GetText();

            builder.TestId = result.header().testId().NUMBER().GetText();

            // The whole delay text is passed on, so "24 hr. delay" gives 24.
            builder.Delay = ResolveDelay(result.delay().GetText());

            builder.Tag = result.header().tag().GetText();
            
            foreach (var line in result.report().reportline())
            {
                // Flags count only when their first child is "*". Humidity is always relative
                // percent, whatever the model, and the fourth level is null.
                builder.AddReading(
                    int.Parse(line.Hour.Text),
                    line.T.children[0].GetText().Equals("*"),
                    line.AC.children[0].GetText().Equals("*"),
                    line.B.children[0].GetText().Equals("*"),
                    new RadonLevel(double.Parse(line.pCiL.Text, CultureInfo.InvariantCulture), radonUnit),
                    new TemperatureLevel(double.Parse(line.Temp.Text, CultureInfo.InvariantCulture), temperatureUnit), 
                    new HumidityLevel(double.Parse(line.Hum.Text, CultureInfo.InvariantCulture), HumidityUnit.RelativeHumidityPercent), null,
                    int.Parse(line.Alpha.Text)
                    );

                Debug.WriteLine($"Line: {line}");
            }

            var totals = result.report().reporttotals();

            // Missing totals, or a missing avg, min or max within them, leave the matching builder
            // value null.
            if (totals != null)
            {
                builder.Avg = (totals.avg != null ? 
                    new RadonLevel(double.Parse(totals.avg.Text, CultureInfo.InvariantCulture), radonUnit) : null);

                builder.Min = (totals.min != null ? 
                    new RadonLevel(double.Parse(totals.min.Text, CultureInfo.InvariantCulture), radonUnit) : null);

                builder.Max = (totals.max != null ? 
                    new RadonLevel(double.Parse(totals.max.Text, CultureInfo.InvariantCulture), radonUnit) : null);
            }
           
            return builder.ToReadings();
        }

        /// <summary>
        /// Maps the delay text to hours. Upper-casing lets "12 hr. delay" match, but the comparison
        /// is otherwise exact, so any other spacing or wording returns 0.
        /// </summary>
        private int ResolveDelay(string delayValue)
        {
            delayValue = delayValue.ToUpper();

            if (delayValue.Equals("12 HR. DELAY"))
                return 12;

            if (delayValue.Equals("24 HR. DELAY"))
                return 24;

            return 0;
        }
    }
}
