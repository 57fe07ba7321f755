/*
 * Parses a Sun Nuclear 1027 report through its generated ANTLR lexer and parser into a
 * DeviceReadingsBuilder. The report yields no version, serial or test ID, so those are set null.
 * The tag joins two header lines, the unit comes from the report's unit text, and each cell gets
 * an hour offset derived from the report's time interval.
 */
using System.IO;
using System.Diagnostics;
using System.Globalization;
using Antlr4.Runtime;
using Spruce.DataLayer;
using Spruce.BusinessLayer;
using Spruce.BusinessLayer.Interfaces;

using Spruce.Parser.SunNuclear1027;

namespace Spruce.Parser
{
    public class SunNuclear1027DeviceProtocolParser : IDeviceProtocolParser
    {
        ICommonAppSettings _settings;

        public SunNuclear1027DeviceProtocolParser(ICommonAppSettings settings)
        {
            _settings = settings;
        }

        public DeviceReadings Parse(byte[] data)
        {
            var input = new AntlrInputStream(new MemoryStream(data));
            
            var lexer = new SunNuclear1027Lexer(input);
            
            var commonTokens = new CommonTokenStream(lexer);
            
            var parser = new SunNuclear1027Parser(commonTokens);
            
            var builder = new DeviceReadingsBuilder();
            
            builder.DeviceType = DeviceType.SN1027;
            
            var result = parser.monitorFile();

            builder.Version = null;

            builder.Serial = null;

            builder.TestId = null;

            builder.Tag = result.header().tagline1().GetText().Trim() + " " +
                          result.header().tagline2().GetText().Trim();

            var originalUnit = result.report().measureUnit().UNIT().GetText();

            // Only the exact text "pCi/l" selects pCi/L; any other unit text, including a
            // different case, is treated as Bq/m3.
            RadonUnit unit =
                ("pCi/l".Equals(originalUnit) ?
                    RadonUnit.PicoCuriesPerLiter : RadonUnit.BqM3);
                 

            var intervalHours = int.Parse(result.report().timeInterval().NUMBER().GetText());

            // Offsets start at 1 and grow by the interval for each cell, so with a 2-hour interval
            // the cells get 1, 3, 5 and so on.
            int offset = 1;

            foreach (var cell in result.report().reportcell())
            {
                Debug.WriteLine("Cell: " + cell.GetText());

                // The flag field may be absent. A "T" in it sets temperatureFault, a "P" sets
                // intervalFault, and the third flag is always false.
                bool temperatureFault = cell.F?.GetText()?.Contains("T") ?? false;

                bool intervalFault = cell.F?.GetText()?.Contains("P") ?? false;

                builder.AddReading(offset, temperatureFault, intervalFault, false,
                    new RadonLevel(double.Parse(cell.Measure.Text, CultureInfo.InvariantCulture), unit));

                offset += intervalHours;
            }

            var totals = result.report().reporttotals();

            // Only an average is read from the totals; this parser does not set Min or Max.
            if (totals != null)
            {
                builder.Avg = (totals.avg != null ?
                    new RadonLevel(double.Parse(totals.avg.Text, CultureInfo.InvariantCulture), unit) : null);
            }
           
            return builder.ToReadings();
        }
    }
}
