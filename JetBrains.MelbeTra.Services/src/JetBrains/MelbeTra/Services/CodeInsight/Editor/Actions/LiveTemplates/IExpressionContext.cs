namespace JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.LiveTemplates
{
	/// <summary>
	/// Interface that provides access to some common data required by expression evaluation
	/// </summary>
	public interface IExpressionContext : ITemplateContext
	{
		/// <summary>
		/// Backward reference to template result, so you can query hotspots and open lookups by code
		/// </summary>
		ITemplateResult TemplateResult { get; }

		/// <summary>
		/// Location of evaluated expression
		/// </summary>
		int ExpressionOffset { get; }
	}
}
