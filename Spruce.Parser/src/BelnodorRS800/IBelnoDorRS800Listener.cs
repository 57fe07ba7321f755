//ANTLR4 listener boilerplate
using System;
using System.Diagnostics.CodeAnalysis;
using System.CodeDom.Compiler;
using Antlr4.Runtime.Misc;
using Antlr4.Runtime.Tree;

namespace Spruce.Parser.BelnodorRS800
{
    [GeneratedCode("ANTLR", "4.7.1")]
    [CLSCompliant(false)]
    public interface IBelnoDorRS800Listener : IParseTreeListener
    {
        /// <summary>
        /// Enter a parse tree produced by <see cref="BelnoDorRS800Parser.monitorFile"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterMonitorFile([NotNull] BelnoDorRS800Parser.MonitorFileContext context);

        /// <summary>
        /// Exit a parse tree produced by <see cref="BelnoDorRS800Parser.monitorFile"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitMonitorFile([NotNull] BelnoDorRS800Parser.MonitorFileContext context);

        /// <summary>
        /// Enter a parse tree produced by <see cref="BelnoDorRS800Parser.header"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterHeader([NotNull] BelnoDorRS800Parser.HeaderContext context);

        /// <summary>
        /// Exit a parse tree produced by <see cref="BelnoDorRS800Parser.header"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitHeader([NotNull] BelnoDorRS800Parser.HeaderContext context);

        /// <summary>
        /// Enter a parse tree produced by <see cref="BelnoDorRS800Parser.model"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterModel([NotNull] BelnoDorRS800Parser.ModelContext context);

        /// <summary>
        /// Exit a parse tree produced by <see cref="BelnoDorRS800Parser.model"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitModel([NotNull] BelnoDorRS800Parser.ModelContext context);

        /// <summary>
        /// Enter a parse tree produced by <see cref="BelnoDorRS800Parser.tag"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterTag([NotNull] BelnoDorRS800Parser.TagContext context);

        /// <summary>
        /// Exit a parse tree produced by <see cref="BelnoDorRS800Parser.tag"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitTag([NotNull] BelnoDorRS800Parser.TagContext context);

        /// <summary>
        /// Enter a parse tree produced by <see cref="BelnoDorRS800Parser.version"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterVersion([NotNull] BelnoDorRS800Parser.VersionContext context);

        /// <summary>
        /// Exit a parse tree produced by <see cref="BelnoDorRS800Parser.version"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitVersion([NotNull] BelnoDorRS800Parser.VersionContext context);

        /// <summary>
        /// Enter a parse tree produced by <see cref="BelnoDorRS800Parser.serial"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterSerial([NotNull] BelnoDorRS800Parser.SerialContext context);

        /// <summary>
        /// Exit a parse tree produced by <see cref="BelnoDorRS800Parser.serial"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitSerial([NotNull] BelnoDorRS800Parser.SerialContext context);

        /// <summary>
        /// Enter a parse tree produced by <see cref="BelnoDorRS800Parser.calib"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterCalib([NotNull] BelnoDorRS800Parser.CalibContext context);

        /// <summary>
        /// Exit a parse tree produced by <see cref="BelnoDorRS800Parser.calib"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitCalib([NotNull] BelnoDorRS800Parser.CalibContext context);

        /// <summary>
        /// Enter a parse tree produced by <see cref="BelnoDorRS800Parser.testId"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterTestId([NotNull] BelnoDorRS800Parser.TestIdContext context);

        /// <summary>
        /// Exit a parse tree produced by <see cref="BelnoDorRS800Parser.testId"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitTestId([NotNull] BelnoDorRS800Parser.TestIdContext context);

        /// <summary>
        /// Enter a parse tree produced by <see cref="BelnoDorRS800Parser.value"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterValue([NotNull] BelnoDorRS800Parser.ValueContext context);

        /// <summary>
        /// Exit a parse tree produced by <see cref="BelnoDorRS800Parser.value"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitValue([NotNull] BelnoDorRS800Parser.ValueContext context);

        /// <summary>
        /// Enter a parse tree produced by <see cref="BelnoDorRS800Parser.identifier"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterIdentifier([NotNull] BelnoDorRS800Parser.IdentifierContext context);

        /// <summary>
        /// Exit a parse tree produced by <see cref="BelnoDorRS800Parser.identifier"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitIdentifier([NotNull] BelnoDorRS800Parser.IdentifierContext context);

        /// <summary>
        /// Enter a parse tree produced by <see cref="BelnoDorRS800Parser.delay"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterDelay([NotNull] BelnoDorRS800Parser.DelayContext context);

        /// <summary>
        /// Exit a parse tree produced by <see cref="BelnoDorRS800Parser.delay"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitDelay([NotNull] BelnoDorRS800Parser.DelayContext context);

        /// <summary>
        /// Enter a parse tree produced by <see cref="BelnoDorRS800Parser.report"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterReport([NotNull] BelnoDorRS800Parser.ReportContext context);

        /// <summary>
        /// Exit a parse tree produced by <see cref="BelnoDorRS800Parser.report"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitReport([NotNull] BelnoDorRS800Parser.ReportContext context);

        /// <summary>
        /// Enter a parse tree produced by <see cref="BelnoDorRS800Parser.reportline"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterReportline([NotNull] BelnoDorRS800Parser.ReportlineContext context);

        /// <summary>
        /// Exit a parse tree produced by <see cref="BelnoDorRS800Parser.reportline"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitReportline([NotNull] BelnoDorRS800Parser.ReportlineContext context);

        /// <summary>
        /// Enter a parse tree produced by <see cref="BelnoDorRS800Parser.reporttotals"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterReporttotals([NotNull] BelnoDorRS800Parser.ReporttotalsContext context);

        /// <summary>
        /// Exit a parse tree produced by <see cref="BelnoDorRS800Parser.reporttotals"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitReporttotals([NotNull] BelnoDorRS800Parser.ReporttotalsContext context);

        /// <summary>
        /// Enter a parse tree produced by <see cref="BelnoDorRS800Parser.startTime"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterStartTime([NotNull] BelnoDorRS800Parser.StartTimeContext context);

        /// <summary>
        /// Exit a parse tree produced by <see cref="BelnoDorRS800Parser.startTime"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitStartTime([NotNull] BelnoDorRS800Parser.StartTimeContext context);

        /// <summary>
        /// Enter a parse tree produced by <see cref="BelnoDorRS800Parser.endTime"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterEndTime([NotNull] BelnoDorRS800Parser.EndTimeContext context);

        /// <summary>
        /// Exit a parse tree produced by <see cref="BelnoDorRS800Parser.endTime"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitEndTime([NotNull] BelnoDorRS800Parser.EndTimeContext context);

        /// <summary>
        /// Enter a parse tree produced by <see cref="BelnoDorRS800Parser.address"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterAddress([NotNull] BelnoDorRS800Parser.AddressContext context);

        /// <summary>
        /// Exit a parse tree produced by <see cref="BelnoDorRS800Parser.address"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitAddress([NotNull] BelnoDorRS800Parser.AddressContext context);

        /// <summary>
        /// Enter a parse tree produced by <see cref="BelnoDorRS800Parser.location"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterLocation([NotNull] BelnoDorRS800Parser.LocationContext context);

        /// <summary>
        /// Exit a parse tree produced by <see cref="BelnoDorRS800Parser.location"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitLocation([NotNull] BelnoDorRS800Parser.LocationContext context);

        /// <summary>
        /// Enter a parse tree produced by <see cref="BelnoDorRS800Parser.testedBy"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterTestedBy([NotNull] BelnoDorRS800Parser.TestedByContext context);

        /// <summary>
        /// Exit a parse tree produced by <see cref="BelnoDorRS800Parser.testedBy"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitTestedBy([NotNull] BelnoDorRS800Parser.TestedByContext context);

        /// <summary>
        /// Enter a parse tree produced by <see cref="BelnoDorRS800Parser.flag"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterFlag([NotNull] BelnoDorRS800Parser.FlagContext context);

        /// <summary>
        /// Exit a parse tree produced by <see cref="BelnoDorRS800Parser.flag"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitFlag([NotNull] BelnoDorRS800Parser.FlagContext context);
    }
}
