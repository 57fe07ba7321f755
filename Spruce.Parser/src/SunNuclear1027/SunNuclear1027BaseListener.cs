using Antlr4.Runtime;
using Antlr4.Runtime.Misc;
using IAntlrErrorNode = Antlr4.Runtime.Tree.IErrorNode;
using IAntlrTerminalNode = Antlr4.Runtime.Tree.ITerminalNode;

using DFA = Antlr4.Runtime.Dfa.DFA;

namespace Spruce.Parser.SunNuclear1027
{
    /// <summary>
    /// This class provides an empty implementation of <see cref="ISunNuclear1027Listener"/>,
    /// which can be extended to create a listener which only needs to handle a subset
    /// of the available methods.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("ANTLR", "4.7.1")]
    [System.CLSCompliant(false)]
    public class SunNuclear1027BaseListener : ISunNuclear1027Listener {
        /// <summary>
        /// Enter a parse tree produced by <see cref="SunNuclear1027Parser.monitorFile"/>.
        /// <para>The default implementation does nothing.</para>
        /// </summary>
        /// <param name="context">The parse tree.</param>
        public virtual void EnterMonitorFile([NotNull] SunNuclear1027Parser.MonitorFileContext context) { }
        /// <summary>
        /// Exit a parse tree produced by <see cref="SunNuclear1027Parser.monitorFile"/>.
        /// <para>The default implementation does nothing.</para>
        /// </summary>
        /// <param name="context">The parse tree.</param>
        public virtual void ExitMonitorFile([NotNull] SunNuclear1027Parser.MonitorFileContext context) { }
        /// <summary>
        /// Enter a parse tree produced by <see cref="SunNuclear1027Parser.header"/>.
        /// <para>The default implementation does nothing.</para>
        /// </summary>
        /// <param name="context">The parse tree.</param>
        public virtual void EnterHeader([NotNull] SunNuclear1027Parser.HeaderContext context) { }
        /// <summary>
        /// Exit a parse tree produced by <see cref="SunNuclear1027Parser.header"/>.
        /// <para>The default implementation does nothing.</para>
        /// </summary>
        /// <param name="context">The parse tree.</param>
        public virtual void ExitHeader([NotNull] SunNuclear1027Parser.HeaderContext context) { }
        /// <summary>
        /// Enter a parse tree produced by <see cref="SunNuclear1027Parser.signature"/>.
        /// <para>The default implementation does nothing.</para>
        /// </summary>
        /// <param name="context">The parse tree.</param>
        public virtual void EnterSignature([NotNull] SunNuclear1027Parser.SignatureContext context) { }
        /// <summary>
        /// Exit a parse tree produced by <see cref="SunNuclear1027Parser.signature"/>.
        /// <para>The default implementation does nothing.</para>
        /// </summary>
        /// <param name="context">The parse tree.</param>
        public virtual void ExitSignature([NotNull] SunNuclear1027Parser.SignatureContext context) { }
        /// <summary>
        /// Enter a parse tree produced by <see cref="SunNuclear1027Parser.tagline1"/>.
        /// <para>The default implementation does nothing.</para>
        /// </summary>
        /// <param name="context">The parse tree.</param>
        public virtual void EnterTagline1([NotNull] SunNuclear1027Parser.Tagline1Context context) { }
        /// <summary>
        /// Exit a parse tree produced by <see cref="SunNuclear1027Parser.tagline1"/>.
        /// <para>The default implementation does nothing.</para>
        /// </summary>
        /// <param name="context">The parse tree.</param>
        public virtual void ExitTagline1([NotNull] SunNuclear1027Parser.Tagline1Context context) { }
        /// <summary>
        /// Enter a parse tree produced by <see cref="SunNuclear1027Parser.tagline2"/>.
        /// <para>The default implementation does nothing.</para>
        /// </summary>
        /// <param name="context">The parse tree.</param>
        public virtual void EnterTagline2([NotNull] SunNuclear1027Parser.Tagline2Context context) { }
        /// <summary>
        /// Exit a parse tree produced by <see cref="SunNuclear1027Parser.tagline2"/>.
        /// <para>The default implementation does nothing.</para>
        /// </summary>
        /// <param name="context">The parse tree.</param>
        public virtual void ExitTagline2([NotNull] SunNuclear1027Parser.Tagline2Context context) { }
        /// <summary>
        /// Enter a parse tree produced by <see cref="SunNuclear1027Parser.startDate"/>.
        /// <para>The default implementation does nothing.</para>
        /// </summary>
        /// <param name="context">The parse tree.</param>
        public virtual void EnterStartDate([NotNull] SunNuclear1027Parser.StartDateContext context) { }
        /// <summary>
        /// Exit a parse tree produced by <see cref="SunNuclear1027Parser.startDate"/>.
        /// <para>The default implementation does nothing.</para>
        /// </summary>
        /// <param name="context">The parse tree.</param>
        public virtual void ExitStartDate([NotNull] SunNuclear1027Parser.StartDateContext context) { }
        /// <summary>
        /// Enter a parse tree produced by <see cref="SunNuclear1027Parser.startTime"/>.
        /// <para>The default implementation does nothing.</para>
        /// </summary>
        /// <param name="context">The parse tree.</param>
        public virtual void EnterStartTime([NotNull] SunNuclear1027Parser.StartTimeContext context) { }
        /// <summary>
        /// Exit a parse tree produced by <see cref="SunNuclear1027Parser.startTime"/>.
        /// <para>The default implementation does nothing.</para>
        /// </summary>
        /// <param name="context">The parse tree.</param>
        public virtual void ExitStartTime([NotNull] SunNuclear1027Parser.StartTimeContext context) { }
        /// <summary>
        /// Enter a parse tree produced by <see cref="SunNuclear1027Parser.endDate"/>.
        /// <para>The default implementation does nothing.</para>
        /// </summary>
        /// <param name="context">The parse tree.</param>
        public virtual void EnterEndDate([NotNull] SunNuclear1027Parser.EndDateContext context) { }
        /// <summary>
        /// Exit a parse tree produced by <see cref="SunNuclear1027Parser.endDate"/>.
        /// <para>The default implementation does nothing.</para>
        /// </summary>
        /// <param name="context">The parse tree.</param>
        public virtual void ExitEndDate([NotNull] SunNuclear1027Parser.EndDateContext context) { }
        /// <summary>
        /// Enter a parse tree produced by <see cref="SunNuclear1027Parser.endTime"/>.
        /// <para>The default implementation does nothing.</para>
        /// </summary>
        /// <param name="context">The parse tree.</param>
        public virtual void EnterEndTime([NotNull] SunNuclear1027Parser.EndTimeContext context) { }
        /// <summary>
        /// Exit a parse tree produced by <see cref="SunNuclear1027Parser.endTime"/>.
        /// <para>The default implementation does nothing.</para>
        /// </summary>
        /// <param name="context">The parse tree.</param>
        public virtual void ExitEndTime([NotNull] SunNuclear1027Parser.EndTimeContext context) { }
        /// <summary>
        /// Enter a parse tree produced by <see cref="SunNuclear1027Parser.serial"/>.
        /// <para>The default implementation does nothing.</para>
        /// </summary>
        /// <param name="context">The parse tree.</param>
        public virtual void EnterSerial([NotNull] SunNuclear1027Parser.SerialContext context) { }
        /// <summary>
        /// Exit a parse tree produced by <see cref="SunNuclear1027Parser.serial"/>.
        /// <para>The default implementation does nothing.</para>
        /// </summary>
        /// <param name="context">The parse tree.</param>
        public virtual void ExitSerial([NotNull] SunNuclear1027Parser.SerialContext context) { }
        /// <summary>
        /// Enter a parse tree produced by <see cref="SunNuclear1027Parser.location"/>.
        /// <para>The default implementation does nothing.</para>
        /// </summary>
        /// <param name="context">The parse tree.</param>
        public virtual void EnterLocation([NotNull] SunNuclear1027Parser.LocationContext context) { }
        /// <summary>
        /// Exit a parse tree produced by <see cref="SunNuclear1027Parser.location"/>.
        /// <para>The default implementation does nothing.</para>
        /// </summary>
        /// <param name="context">The parse tree.</param>
        public virtual void ExitLocation([NotNull] SunNuclear1027Parser.LocationContext context) { }
        /// <summary>
        /// Enter a parse tree produced by <see cref="SunNuclear1027Parser.measureUnit"/>.
        /// <para>The default implementation does nothing.</para>
        /// </summary>
        /// <param name="context">The parse tree.</param>
        public virtual void EnterMeasureUnit([NotNull] SunNuclear1027Parser.MeasureUnitContext context) { }
        /// <summary>
        /// Exit a parse tree produced by <see cref="SunNuclear1027Parser.measureUnit"/>.
        /// <para>The default implementation does nothing.</para>
        /// </summary>
        /// <param name="context">The parse tree.</param>
        public virtual void ExitMeasureUnit([NotNull] SunNuclear1027Parser.MeasureUnitContext context) { }
        /// <summary>
        /// Enter a parse tree produced by <see cref="SunNuclear1027Parser.timeInterval"/>.
        /// <para>The default implementation does nothing.</para>
        /// </summary>
        /// <param name="context">The parse tree.</param>
        public virtual void EnterTimeInterval([NotNull] SunNuclear1027Parser.TimeIntervalContext context) { }
        /// <summary>
        /// Exit a parse tree produced by <see cref="SunNuclear1027Parser.timeInterval"/>.
        /// <para>The default implementation does nothing.</para>
        /// </summary>
        /// <param name="context">The parse tree.</param>
        public virtual void ExitTimeInterval([NotNull] SunNuclear1027Parser.TimeIntervalContext context) { }
        /// <summary>
        /// Enter a parse tree produced by <see cref="SunNuclear1027Parser.report"/>.
        /// <para>The default implementation does nothing.</para>
        /// </summary>
        /// <param name="context">The parse tree.</param>
        public virtual void EnterReport([NotNull] SunNuclear1027Parser.ReportContext context) { }
        /// <summary>
        /// Exit a parse tree produced by <see cref="SunNuclear1027Parser.report"/>.
        /// <para>The default implementation does nothing.</para>
        /// </summary>
        /// <param name="context">The parse tree.</param>
        public virtual void ExitReport([NotNull] SunNuclear1027Parser.ReportContext context) { }
        /// <summary>
        /// Enter a parse tree produced by <see cref="SunNuclear1027Parser.reportcell"/>.
        /// <para>The default implementation does nothing.</para>
        /// </summary>
        /// <param name="context">The parse tree.</param>
        public virtual void EnterReportcell([NotNull] SunNuclear1027Parser.ReportcellContext context) { }
        /// <summary>
        /// Exit a parse tree produced by <see cref="SunNuclear1027Parser.reportcell"/>.
        /// <para>The default implementation does nothing.</para>
        /// </summary>
        /// <param name="context">The parse tree.</param>
        public virtual void ExitReportcell([NotNull] SunNuclear1027Parser.ReportcellContext context) { }
        /// <summary>
        /// Enter a parse tree produced by <see cref="SunNuclear1027Parser.reporttotals"/>.
        /// <para>The default implementation does nothing.</para>
        /// </summary>
        /// <param name="context">The parse tree.</param>
        public virtual void EnterReporttotals([NotNull] SunNuclear1027Parser.ReporttotalsContext context) { }
        /// <summary>
        /// Exit a parse tree produced by <see cref="SunNuclear1027Parser.reporttotals"/>.
        /// <para>The default implementation does nothing.</para>
        /// </summary>
        /// <param name="context">The parse tree.</param>
        public virtual void ExitReporttotals([NotNull] SunNuclear1027Parser.ReporttotalsContext context) { }
        /// <summary>
        /// Enter a parse tree produced by <see cref="SunNuclear1027Parser.flags"/>.
        /// <para>The default implementation does nothing.</para>
        /// </summary>
        /// <param name="context">The parse tree.</param>
        public virtual void EnterFlags([NotNull] SunNuclear1027Parser.FlagsContext context) { }
        /// <summary>
        /// Exit a parse tree produced by <see cref="SunNuclear1027Parser.flags"/>.
        /// <para>The default implementation does nothing.</para>
        /// </summary>
        /// <param name="context">The parse tree.</param>
        public virtual void ExitFlags([NotNull] SunNuclear1027Parser.FlagsContext context) { }

        /// <inheritdoc/>
        /// <para>The default implementation does nothing.</para>
        public virtual void EnterEveryRule([NotNull] ParserRuleContext context) { }
        /// <inheritdoc/>
        /// <para>The default implementation does nothing.</para>
        public virtual void ExitEveryRule([NotNull] ParserRuleContext context) { }
        /// <inheritdoc/>
        /// <para>The default implementation does nothing.</para>
        public virtual void VisitTerminal([NotNull] IAntlrTerminalNode node) { }
        /// <inheritdoc/>
        /// <para>The default implementation does nothing.</para>
        public virtual void VisitErrorNode([NotNull] IAntlrErrorNode node) { }
    }
} // namespace Spruce.Parser.SunNuclear1027
