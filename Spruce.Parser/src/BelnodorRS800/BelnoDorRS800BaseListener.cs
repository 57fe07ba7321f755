using System;
using Antlr4.Runtime.Misc;
using IErrorNode = Antlr4.Runtime.Tree.IErrorNode;
using ITerminalNode = Antlr4.Runtime.Tree.ITerminalNode;

namespace Spruce.Parser.BelnodorRS800 {

using IToken = Antlr4.Runtime.IToken;
using ParserRuleContext = Antlr4.Runtime.ParserRuleContext;

/// <summary>
/// This class provides an empty implementation of <see cref="IBelnoDorRS800Listener"/>,
/// which can be extended to create a listener which only needs to handle a subset
/// of the available methods.
/// </summary>
[System.CodeDom.Compiler.GeneratedCode("ANTLR", "4.7.1")]
[System.CLSCompliant(false)]
public class BelnoDorRS800BaseListener : IBelnoDorRS800Listener {
	/// <summary>
	/// Enter a parse tree produced by <see
	/// cref="BelnoDorRS800Parser.monitorFile"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterMonitorFile([NotNull] BelnoDorRS800Parser.MonitorFileContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see
	/// cref="BelnoDorRS800Parser.monitorFile"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitMonitorFile([NotNull] BelnoDorRS800Parser.MonitorFileContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see
	/// cref="BelnoDorRS800Parser.header"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterHeader([NotNull] BelnoDorRS800Parser.HeaderContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see
	/// cref="BelnoDorRS800Parser.header"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitHeader([NotNull] BelnoDorRS800Parser.HeaderContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see
	/// cref="BelnoDorRS800Parser.model"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterModel([NotNull] BelnoDorRS800Parser.ModelContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see
	/// cref="BelnoDorRS800Parser.model"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitModel([NotNull] BelnoDorRS800Parser.ModelContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see
	/// cref="BelnoDorRS800Parser.tag"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterTag([NotNull] BelnoDorRS800Parser.TagContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see
	/// cref="BelnoDorRS800Parser.tag"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitTag([NotNull] BelnoDorRS800Parser.TagContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see
	/// cref="BelnoDorRS800Parser.version"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterVersion([NotNull] BelnoDorRS800Parser.VersionContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see
	/// cref="BelnoDorRS800Parser.version"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitVersion([NotNull] BelnoDorRS800Parser.VersionContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see
	/// cref="BelnoDorRS800Parser.serial"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterSerial([NotNull] BelnoDorRS800Parser.SerialContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see
	/// cref="BelnoDorRS800Parser.serial"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitSerial([NotNull] BelnoDorRS800Parser.SerialContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see
	/// cref="BelnoDorRS800Parser.calib"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterCalib([NotNull] BelnoDorRS800Parser.CalibContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see
	/// cref="BelnoDorRS800Parser.calib"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitCalib([NotNull] BelnoDorRS800Parser.CalibContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see
	/// cref="BelnoDorRS800Parser.testId"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterTestId([NotNull] BelnoDorRS800Parser.TestIdContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see
	/// cref="BelnoDorRS800Parser.testId"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitTestId([NotNull] BelnoDorRS800Parser.TestIdContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see
	/// cref="BelnoDorRS800Parser.value"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterValue([NotNull] BelnoDorRS800Parser.ValueContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see
	/// cref="BelnoDorRS800Parser.value"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitValue([NotNull] BelnoDorRS800Parser.ValueContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see
	/// cref="BelnoDorRS800Parser.identifier"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterIdentifier([NotNull] BelnoDorRS800Parser.IdentifierContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see
	/// cref="BelnoDorRS800Parser.identifier"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitIdentifier([NotNull] BelnoDorRS800Parser.IdentifierContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see
	/// cref="BelnoDorRS800Parser.delay"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterDelay([NotNull] BelnoDorRS800Parser.DelayContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see
	/// cref="BelnoDorRS800Parser.delay"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitDelay([NotNull] BelnoDorRS800Parser.DelayContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see
	/// cref="BelnoDorRS800Parser.report"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterReport([NotNull] BelnoDorRS800Parser.ReportContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see
	/// cref="BelnoDorRS800Parser.report"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitReport([NotNull] BelnoDorRS800Parser.ReportContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see
	/// cref="BelnoDorRS800Parser.reportline"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterReportline([NotNull] BelnoDorRS800Parser.ReportlineContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see
	/// cref="BelnoDorRS800Parser.reportline"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitReportline([NotNull] BelnoDorRS800Parser.ReportlineContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see
	/// cref="BelnoDorRS800Parser.reporttotals"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterReporttotals([NotNull] BelnoDorRS800Parser.ReporttotalsContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see
	/// cref="BelnoDorRS800Parser.reporttotals"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitReporttotals([NotNull] BelnoDorRS800Parser.ReporttotalsContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see
	/// cref="BelnoDorRS800Parser.startTime"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterStartTime([NotNull] BelnoDorRS800Parser.StartTimeContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see
	/// cref="BelnoDorRS800Parser.startTime"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitStartTime([NotNull] BelnoDorRS800Parser.StartTimeContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see
	/// cref="BelnoDorRS800Parser.endTime"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterEndTime([NotNull] BelnoDorRS800Parser.EndTimeContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see
	/// cref="BelnoDorRS800Parser.endTime"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitEndTime([NotNull] BelnoDorRS800Parser.EndTimeContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see
	/// cref="BelnoDorRS800Parser.address"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterAddress([NotNull] BelnoDorRS800Parser.AddressContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see
	/// cref="BelnoDorRS800Parser.address"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitAddress([NotNull] BelnoDorRS800Parser.AddressContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see
	/// cref="BelnoDorRS800Parser.location"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterLocation([NotNull] BelnoDorRS800Parser.LocationContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see
	/// cref="BelnoDorRS800Parser.location"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitLocation([NotNull] BelnoDorRS800Parser.LocationContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see
	/// cref="BelnoDorRS800Parser.testedBy"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterTestedBy([NotNull] BelnoDorRS800Parser.TestedByContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see
	/// cref="BelnoDorRS800Parser.testedBy"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitTestedBy([NotNull] BelnoDorRS800Parser.TestedByContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see
	/// cref="BelnoDorRS800Parser.flag"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterFlag([NotNull] BelnoDorRS800Parser.FlagContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see
	/// cref="BelnoDorRS800Parser.flag"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitFlag([NotNull] BelnoDorRS800Parser.FlagContext context) { }

	/// <inheritdoc/>
	/// <remarks>The default implementation does nothing.</remarks>
	public virtual void EnterEveryRule([NotNull] ParserRuleContext context) { }
	/// <inheritdoc/>
	/// <remarks>The default implementation does nothing.</remarks>
	public virtual void ExitEveryRule([NotNull] ParserRuleContext context) { }
	/// <inheritdoc/>
	/// <remarks>The default implementation does nothing.</remarks>
	public virtual void VisitTerminal([NotNull] ITerminalNode node) { }
	/// <inheritdoc/>
	/// <remarks>The default implementation does nothing.</remarks>
	public virtual void VisitErrorNode([NotNull] IErrorNode node) { }
}
} // namespace Spruce.Parser.BelnodorRS800
