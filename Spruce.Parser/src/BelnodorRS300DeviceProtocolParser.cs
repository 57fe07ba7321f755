/*
 * Parses an RS300 text report with the generated ANTLR lexer and parser, then walks the tree into
 * a DeviceReadingsBuilder. It reads the header fields, adds one reading per report line, and adds
 * the optional average, minimum and maximum totals. The radon unit is picked once from the model
 * name and applied to every level, so it is settled before any line is read.
 */
using System.IO;
using System.Diagnostics;
using Antlr4.Runtime;
using Spruce.DataLayer;
using Spruce.BusinessLayer;
using System.Globalization;
using Spruce.BusinessLayer.Interfaces;

using Spruce.Parser.BelnodorRS300;

namespace Spruce.Parser
{
    public class BelnodorRS300DeviceProtocolParser : IDeviceProtocolParser
    {
        ICommonAppSettings _settings;
        public BelnodorRS300DeviceProtocolParser(ICommonAppSettings settings)
        {
            _settings = settings;
        }

        public DeviceReadings Parse(byte[] data)
        {
            var input = new AntlrInputStream(new MemoryStream(data));
            
            var lexer = new BelnoDorRS300Lexer(input);
            
            var commonTokens = new CommonTokenStream(lexer);
            
            var parser = new BelnoDorRS300Parser(commonTokens);
            
            var builder = new DeviceReadingsBuilder();
            
            builder.DeviceType = DeviceType.RS300;
            
            var result = parser.monitorFile();

            var origName = result.header().model().ID().GetText();

            builder.OriginalDeviceName = origName;

            RadonUnit radonUnit = RadonUnit.PicoCuriesPerLiter;
            // A model ID ending in "-I" reports Bq/m3; any other ID is taken as pCi/L.
            if (origName.EndsWith("-I"))
            {
                radonUnit = RadonUnit.BqM3;
            }

            builder.Version = result.header().version().NUMBER().GetText();

            // Child 2 of the serial rule holds the value, and the null-conditional leaves Serial
            // null when GetChild finds no such child.
            builder.Serial = result.header().serial().GetChild(2)?.GetText();

            builder.TestId = result.header().testId().NUMBER().GetText();
            
            foreach (var line in result.report().reportline())
            {
                // Each flag column counts as set only when its first child is "*". Temperature,
                // humidity and the fourth level are null here. Numbers parse with the invariant
                // culture, so "1.5" reads the same under any locale.
                builder.AddReading(
                    int.Parse(line.Hour.Text),
                    line.T.children[0].GetText().Equals("*"),
                    line.AC.children[0].GetText().Equals("*"),
                    line.B.children[0].GetText().Equals("*"),
                    new RadonLevel(double.Parse(line.Bqm3.Text, CultureInfo.InvariantCulture), radonUnit),
                    null, null, null, 
                    int.Parse(line.Alpha.Text)
                    );

                Debug.WriteLine($"Line: {line}");
            }

            var totals = result.report().reporttotals();

            // The totals row may be absent, and avg, min and max are each checked on their own, so
            // any that are missing stay null.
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
    }
}
