//ANTLR4 listener boilerplate
using System;
using System.Diagnostics.CodeAnalysis;
using System.CodeDom.Compiler;
using Antlr4.Runtime.Misc;
using Antlr4.Runtime.Tree;

namespace Spruce.Parser.SunNuclear1027
{
    [GeneratedCode("ANTLR", "4.7.1")]
    [CLSCompliant(false)]
    public interface ISunNuclear1027Listener : IParseTreeListener
    {
        /// <summary>
        /// Enter a parse tree produced by <see cref="SunNuclear1027Parser.monitorFile"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterMonitorFile([NotNull] SunNuclear1027Parser.MonitorFileContext context);

        /// <summary>
        /// Exit a parse tree produced by <see cref="SunNuclear1027Parser.monitorFile"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitMonitorFile([NotNull] SunNuclear1027Parser.MonitorFileContext context);

        /// <summary>
        /// Enter a parse tree produced by <see cref="SunNuclear1027Parser.header"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterHeader([NotNull] SunNuclear1027Parser.HeaderContext context);

        /// <summary>
        /// Exit a parse tree produced by <see cref="SunNuclear1027Parser.header"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitHeader([NotNull] SunNuclear1027Parser.HeaderContext context);

        /// <summary>
        /// Enter a parse tree produced by <see cref="SunNuclear1027Parser.signature"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterSignature([NotNull] SunNuclear1027Parser.SignatureContext context);

        /// <summary>
        /// Exit a parse tree produced by <see cref="SunNuclear1027Parser.signature"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitSignature([NotNull] SunNuclear1027Parser.SignatureContext context);

        /// <summary>
        /// Enter a parse tree produced by <see cref="SunNuclear1027Parser.tagline1"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterTagline1([NotNull] SunNuclear1027Parser.Tagline1Context context);

        /// <summary>
        /// Exit a parse tree produced by <see cref="SunNuclear1027Parser.tagline1"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitTagline1([NotNull] SunNuclear1027Parser.Tagline1Context context);

        /// <summary>
        /// Enter a parse tree produced by <see cref="SunNuclear1027Parser.tagline2"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterTagline2([NotNull] SunNuclear1027Parser.Tagline2Context context);

        /// <summary>
        /// Exit a parse tree produced by <see cref="SunNuclear1027Parser.tagline2"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitTagline2([NotNull] SunNuclear1027Parser.Tagline2Context context);

        /// <summary>
        /// Enter a parse tree produced by <see cref="SunNuclear1027Parser.startDate"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterStartDate([NotNull] SunNuclear1027Parser.StartDateContext context);

        /// <summary>
        /// Exit a parse tree produced by <see cref="SunNuclear1027Parser.startDate"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitStartDate([NotNull] SunNuclear1027Parser.StartDateContext context);

        /// <summary>
        /// Enter a parse tree produced by <see cref="SunNuclear1027Parser.startTime"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterStartTime([NotNull] SunNuclear1027Parser.StartTimeContext context);

        /// <summary>
        /// Exit a parse tree produced by <see cref="SunNuclear1027Parser.startTime"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitStartTime([NotNull] SunNuclear1027Parser.StartTimeContext context);

        /// <summary>
        /// Enter a parse tree produced by <see cref="SunNuclear1027Parser.endDate"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterEndDate([NotNull] SunNuclear1027Parser.EndDateContext context);

        /// <summary>
        /// Exit a parse tree produced by <see cref="SunNuclear1027Parser.endDate"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitEndDate([NotNull] SunNuclear1027Parser.EndDateContext context);

        /// <summary>
        /// Enter a parse tree produced by <see cref="SunNuclear1027Parser.endTime"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterEndTime([NotNull] SunNuclear1027Parser.EndTimeContext context);

        /// <summary>
        /// Exit a parse tree produced by <see cref="SunNuclear1027Parser.endTime"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitEndTime([NotNull] SunNuclear1027Parser.EndTimeContext context);

        /// <summary>
        /// Enter a parse tree produced by <see cref="SunNuclear1027Parser.serial"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterSerial([NotNull] SunNuclear1027Parser.SerialContext context);

        /// <summary>
        /// Exit a parse tree produced by <see cref="SunNuclear1027Parser.serial"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitSerial([NotNull] SunNuclear1027Parser.SerialContext context);

        /// <summary>
        /// Enter a parse tree produced by <see cref="SunNuclear1027Parser.location"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterLocation([NotNull] SunNuclear1027Parser.LocationContext context);

        /// <summary>
        /// Exit a parse tree produced by <see cref="SunNuclear1027Parser.location"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitLocation([NotNull] SunNuclear1027Parser.LocationContext context);

        /// <summary>
        /// Enter a parse tree produced by <see cref="SunNuclear1027Parser.measureUnit"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterMeasureUnit([NotNull] SunNuclear1027Parser.MeasureUnitContext context);

        /// <summary>
        /// Exit a parse tree produced by <see cref="SunNuclear1027Parser.measureUnit"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitMeasureUnit([NotNull] SunNuclear1027Parser.MeasureUnitContext context);

        /// <summary>
        /// Enter a parse tree produced by <see cref="SunNuclear1027Parser.timeInterval"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterTimeInterval([NotNull] SunNuclear1027Parser.TimeIntervalContext context);

        /// <summary>
        /// Exit a parse tree produced by <see cref="SunNuclear1027Parser.timeInterval"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitTimeInterval([NotNull] SunNuclear1027Parser.TimeIntervalContext context);

        /// <summary>
        /// Enter a parse tree produced by <see cref="SunNuclear1027Parser.report"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterReport([NotNull] SunNuclear1027Parser.ReportContext context);

        /// <summary>
        /// Exit a parse tree produced by <see cref="SunNuclear1027Parser.report"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitReport([NotNull] SunNuclear1027Parser.ReportContext context);

        /// <summary>
        /// Enter a parse tree produced by <see cref="SunNuclear1027Parser.reportcell"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterReportcell([NotNull] SunNuclear1027Parser.ReportcellContext context);

        /// <summary>
        /// Exit a parse tree produced by <see cref="SunNuclear1027Parser.reportcell"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitReportcell([NotNull] SunNuclear1027Parser.ReportcellContext context);

        /// <summary>
        /// Enter a parse tree produced by <see cref="SunNuclear1027Parser.reporttotals"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterReporttotals([NotNull] SunNuclear1027Parser.ReporttotalsContext context);

        /// <summary>
        /// Exit a parse tree produced by <see cref="SunNuclear1027Parser.reporttotals"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitReporttotals([NotNull] SunNuclear1027Parser.ReporttotalsContext context);

        /// <summary>
        /// Enter a parse tree produced by <see cref="SunNuclear1027Parser.flags"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterFlags([NotNull] SunNuclear1027Parser.FlagsContext context);

        /// <summary>
        /// Exit a parse tree produced by <see cref="SunNuclear1027Parser.flags"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitFlags([NotNull] SunNuclear1027Parser.FlagsContext context);
    }
}
