//ANTLR4 listener boilerplate
using System;
using System.Diagnostics.CodeAnalysis;
using System.CodeDom.Compiler;
using Antlr4.Runtime.Misc;
using Antlr4.Runtime.Tree;

namespace Spruce.Parser.BelnodorRS300
{
    [GeneratedCode("ANTLR", "4.7.1")]
    [CLSCompliant(false)]
    public interface IBelnoDorRS300Listener : IParseTreeListener
    {
        /// <summary>
        /// Enter a parse tree produced by <see cref="BelnoDorRS300Parser.monitorFile"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterMonitorFile([NotNull] BelnoDorRS300Parser.MonitorFileContext context);

        /// <summary>
        /// Exit a parse tree produced by <see cref="BelnoDorRS300Parser.monitorFile"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitMonitorFile([NotNull] BelnoDorRS300Parser.MonitorFileContext context);

        /// <summary>
        /// Enter a parse tree produced by <see cref="BelnoDorRS300Parser.header"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterHeader([NotNull] BelnoDorRS300Parser.HeaderContext context);

        /// <summary>
        /// Exit a parse tree produced by <see cref="BelnoDorRS300Parser.header"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitHeader([NotNull] BelnoDorRS300Parser.HeaderContext context);

        /// <summary>
        /// Enter a parse tree produced by <see cref="BelnoDorRS300Parser.model"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterModel([NotNull] BelnoDorRS300Parser.ModelContext context);

        /// <summary>
        /// Exit a parse tree produced by <see cref="BelnoDorRS300Parser.model"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitModel([NotNull] BelnoDorRS300Parser.ModelContext context);

        /// <summary>
        /// Enter a parse tree produced by <see cref="BelnoDorRS300Parser.tag"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterTag([NotNull] BelnoDorRS300Parser.TagContext context);

        /// <summary>
        /// Exit a parse tree produced by <see cref="BelnoDorRS300Parser.tag"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitTag([NotNull] BelnoDorRS300Parser.TagContext context);

        /// <summary>
        /// Enter a parse tree produced by <see cref="BelnoDorRS300Parser.version"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterVersion([NotNull] BelnoDorRS300Parser.VersionContext context);

        /// <summary>
        /// Exit a parse tree produced by <see cref="BelnoDorRS300Parser.version"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitVersion([NotNull] BelnoDorRS300Parser.VersionContext context);

        /// <summary>
        /// Enter a parse tree produced by <see cref="BelnoDorRS300Parser.serial"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterSerial([NotNull] BelnoDorRS300Parser.SerialContext context);

        /// <summary>
        /// Exit a parse tree produced by <see cref="BelnoDorRS300Parser.serial"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitSerial([NotNull] BelnoDorRS300Parser.SerialContext context);

        /// <summary>
        /// Enter a parse tree produced by <see cref="BelnoDorRS300Parser.calib"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterCalib([NotNull] BelnoDorRS300Parser.CalibContext context);

        /// <summary>
        /// Exit a parse tree produced by <see cref="BelnoDorRS300Parser.calib"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitCalib([NotNull] BelnoDorRS300Parser.CalibContext context);

        /// <summary>
        /// Enter a parse tree produced by <see cref="BelnoDorRS300Parser.testId"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterTestId([NotNull] BelnoDorRS300Parser.TestIdContext context);

        /// <summary>
        /// Exit a parse tree produced by <see cref="BelnoDorRS300Parser.testId"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitTestId([NotNull] BelnoDorRS300Parser.TestIdContext context);

        /// <summary>
        /// Enter a parse tree produced by <see cref="BelnoDorRS300Parser.value"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterValue([NotNull] BelnoDorRS300Parser.ValueContext context);

        /// <summary>
        /// Exit a parse tree produced by <see cref="BelnoDorRS300Parser.value"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitValue([NotNull] BelnoDorRS300Parser.ValueContext context);

        /// <summary>
        /// Enter a parse tree produced by <see cref="BelnoDorRS300Parser.identifier"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterIdentifier([NotNull] BelnoDorRS300Parser.IdentifierContext context);

        /// <summary>
        /// Exit a parse tree produced by <see cref="BelnoDorRS300Parser.identifier"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitIdentifier([NotNull] BelnoDorRS300Parser.IdentifierContext context);

        /// <summary>
        /// Enter a parse tree produced by <see cref="BelnoDorRS300Parser.report"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterReport([NotNull] BelnoDorRS300Parser.ReportContext context);

        /// <summary>
        /// Exit a parse tree produced by <see cref="BelnoDorRS300Parser.report"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitReport([NotNull] BelnoDorRS300Parser.ReportContext context);

        /// <summary>
        /// Enter a parse tree produced by <see cref="BelnoDorRS300Parser.reportline"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterReportline([NotNull] BelnoDorRS300Parser.ReportlineContext context);

        /// <summary>
        /// Exit a parse tree produced by <see cref="BelnoDorRS300Parser.reportline"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitReportline([NotNull] BelnoDorRS300Parser.ReportlineContext context);

        /// <summary>
        /// Enter a parse tree produced by <see cref="BelnoDorRS300Parser.reporttotals"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterReporttotals([NotNull] BelnoDorRS300Parser.ReporttotalsContext context);

        /// <summary>
        /// Exit a parse tree produced by <see cref="BelnoDorRS300Parser.reporttotals"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitReporttotals([NotNull] BelnoDorRS300Parser.ReporttotalsContext context);

        /// <summary>
        /// Enter a parse tree produced by <see cref="BelnoDorRS300Parser.startTime"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterStartTime([NotNull] BelnoDorRS300Parser.StartTimeContext context);

        /// <summary>
        /// Exit a parse tree produced by <see cref="BelnoDorRS300Parser.startTime"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitStartTime([NotNull] BelnoDorRS300Parser.StartTimeContext context);

        /// <summary>
        /// Enter a parse tree produced by <see cref="BelnoDorRS300Parser.endTime"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterEndTime([NotNull] BelnoDorRS300Parser.EndTimeContext context);

        /// <summary>
        /// Exit a parse tree produced by <see cref="BelnoDorRS300Parser.endTime"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitEndTime([NotNull] BelnoDorRS300Parser.EndTimeContext context);

        /// <summary>
        /// Enter a parse tree produced by <see cref="BelnoDorRS300Parser.address"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterAddress([NotNull] BelnoDorRS300Parser.AddressContext context);

        /// <summary>
        /// Exit a parse tree produced by <see cref="BelnoDorRS300Parser.address"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitAddress([NotNull] BelnoDorRS300Parser.AddressContext context);

        /// <summary>
        /// Enter a parse tree produced by <see cref="BelnoDorRS300Parser.location"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterLocation([NotNull] BelnoDorRS300Parser.LocationContext context);

        /// <summary>
        /// Exit a parse tree produced by <see cref="BelnoDorRS300Parser.location"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitLocation([NotNull] BelnoDorRS300Parser.LocationContext context);

        /// <summary>
        /// Enter a parse tree produced by <see cref="BelnoDorRS300Parser.testedBy"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterTestedBy([NotNull] BelnoDorRS300Parser.TestedByContext context);

        /// <summary>
        /// Exit a parse tree produced by <see cref="BelnoDorRS300Parser.testedBy"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitTestedBy([NotNull] BelnoDorRS300Parser.TestedByContext context);

        /// <summary>
        /// Enter a parse tree produced by <see cref="BelnoDorRS300Parser.flag"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterFlag([NotNull] BelnoDorRS300Parser.FlagContext context);

        /// <summary>
        /// Exit a parse tree produced by <see cref="BelnoDorRS300Parser.flag"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitFlag([NotNull] BelnoDorRS300Parser.FlagContext context);
    }
}
