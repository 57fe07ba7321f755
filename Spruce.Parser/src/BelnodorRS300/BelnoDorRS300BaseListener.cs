using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using Antlr4.Runtime.Misc;
using IErrorNode = Antlr4.Runtime.Tree.IErrorNode;
using ITerminalNode = Antlr4.Runtime.Tree.ITerminalNode;
namespace Spruce.Parser.BelnodorRS300 {
using System;
using Antlr4.Runtime.Tree;
using DebuggerNonUserCodeAttribute = System.Diagnostics.DebuggerNonUserCodeAttribute;
using GeneratedCodeAttribute = System.CodeDom.Compiler.GeneratedCodeAttribute;

/// <summary>
/// This class provides an empty implementation of <see cref="IBelnoDorRS300Listener"/>,
/// which can be extended to create a listener which only needs to handle a subset
/// of the available methods.
/// </summary>
[System.CodeDom.Compiler.GeneratedCode("ANTLR", "4.7.1")]
[System.CLSCompliant(false)]
public class BelnoDorRS300BaseListener : IBelnoDorRS300Listener {
	/// <summary>
	/// Enter a parse tree produced by <see cref="BelnoDorRS300Parser.monitorFile"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterMonitorFile([NotNull] BelnoDorRS300Parser.MonitorFileContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="BelnoDorRS300Parser.monitorFile"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitMonitorFile([NotNull] BelnoDorRS300Parser.MonitorFileContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="BelnoDorRS300Parser.header"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterHeader([NotNull] BelnoDorRS300Parser.HeaderContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="BelnoDorRS300Parser.header"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitHeader([NotNull] BelnoDorRS300Parser.HeaderContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="BelnoDorRS300Parser.model"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterModel([NotNull] BelnoDorRS300Parser.ModelContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="BelnoDorRS300Parser.model"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitModel([NotNull] BelnoDorRS300Parser.ModelContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="BelnoDorRS300Parser.tag"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterTag([NotNull] BelnoDorRS300Parser.TagContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="BelnoDorRS300Parser.tag"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitTag([NotNull] BelnoDorRS300Parser.TagContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="BelnoDorRS300Parser.version"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterVersion([NotNull] BelnoDorRS300Parser.VersionContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="BelnoDorRS300Parser.version"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitVersion([NotNull] BelnoDorRS300Parser.VersionContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="BelnoDorRS300Parser.serial"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterSerial([NotNull] BelnoDorRS300Parser.SerialContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="BelnoDorRS300Parser.serial"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitSerial([NotNull] BelnoDorRS300Parser.SerialContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="BelnoDorRS300Parser.calib"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterCalib([NotNull] BelnoDorRS300Parser.CalibContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="BelnoDorRS300Parser.calib"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitCalib([NotNull] BelnoDorRS300Parser.CalibContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="BelnoDorRS300Parser.testId"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterTestId([NotNull] BelnoDorRS300Parser.TestIdContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="BelnoDorRS300Parser.testId"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitTestId([NotNull] BelnoDorRS300Parser.TestIdContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="BelnoDorRS300Parser.value"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterValue([NotNull] BelnoDorRS300Parser.ValueContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="BelnoDorRS300Parser.value"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitValue([NotNull] BelnoDorRS300Parser.ValueContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="BelnoDorRS300Parser.identifier"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterIdentifier([NotNull] BelnoDorRS300Parser.IdentifierContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="BelnoDorRS300Parser.identifier"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitIdentifier([NotNull] BelnoDorRS300Parser.IdentifierContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="BelnoDorRS300Parser.report"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterReport([NotNull] BelnoDorRS300Parser.ReportContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="BelnoDorRS300Parser.report"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitReport([NotNull] BelnoDorRS300Parser.ReportContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="BelnoDorRS300Parser.reportline"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterReportline([NotNull] BelnoDorRS300Parser.ReportlineContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="BelnoDorRS300Parser.reportline"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitReportline([NotNull] BelnoDorRS300Parser.ReportlineContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="BelnoDorRS300Parser.reporttotals"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterReporttotals([NotNull] BelnoDorRS300Parser.ReporttotalsContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="BelnoDorRS300Parser.reporttotals"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitReporttotals([NotNull] BelnoDorRS300Parser.ReporttotalsContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="BelnoDorRS300Parser.startTime"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterStartTime([NotNull] BelnoDorRS300Parser.StartTimeContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="BelnoDorRS300Parser.startTime"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitStartTime([NotNull] BelnoDorRS300Parser.StartTimeContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="BelnoDorRS300Parser.endTime"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterEndTime([NotNull] BelnoDorRS300Parser.EndTimeContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="BelnoDorRS300Parser.endTime"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitEndTime([NotNull] BelnoDorRS300Parser.EndTimeContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="BelnoDorRS300Parser.address"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterAddress([NotNull] BelnoDorRS300Parser.AddressContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="BelnoDorRS300Parser.address"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitAddress([NotNull] BelnoDorRS300Parser.AddressContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="BelnoDorRS300Parser.location"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterLocation([NotNull] BelnoDorRS300Parser.LocationContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="BelnoDorRS300Parser.location"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitLocation([NotNull] BelnoDorRS300Parser.LocationContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="BelnoDorRS300Parser.testedBy"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterTestedBy([NotNull] BelnoDorRS300Parser.TestedByContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="BelnoDorRS300Parser.testedBy"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitTestedBy([NotNull] BelnoDorRS300Parser.TestedByContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="BelnoDorRS300Parser.flag"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterFlag([NotNull] BelnoDorRS300Parser.FlagContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="BelnoDorRS300Parser.flag"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitFlag([NotNull] BelnoDorRS300Parser.FlagContext context) { }

	/// <inheritdoc/>
	/// <remarks>The default implementation does nothing.</remarks>
	public virtual void EnterEveryRule([NotNull] Antlr4.Runtime.ParserRuleContext context) { }
	/// <inheritdoc/>
	/// <remarks>The default implementation does nothing.</remarks>
	public virtual void ExitEveryRule([NotNull] Antlr4.Runtime.ParserRuleContext context) { }
	/// <inheritdoc/>
	/// <remarks>The default implementation does nothing.</remarks>
	public virtual void VisitTerminal([NotNull] ITerminalNode node) { }
	/// <inheritdoc/>
	/// <remarks>The default implementation does nothing.</remarks>
	public virtual void VisitErrorNode([NotNull] IErrorNode node) { }
}
} // namespace Spruce.Parser.BelnodorRS300
