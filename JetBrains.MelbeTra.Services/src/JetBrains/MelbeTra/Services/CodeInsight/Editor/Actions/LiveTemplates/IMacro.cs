using JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.Lookup;

namespace JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.LiveTemplates
{
	/// <summary>
	/// Macros define runtime behavior of parameterized expressions
	/// </summary>
	public interface IMacro
	{
		/// <summary>
		/// Name of the macro; Description is short and LongDescription full.
		/// </summary>
		string Name { get; }

		string Description { get; }

		string LongDescription { get; }

		/// <summary>
		/// List of parameters, taken by macro. Empty array, if no parameters available
		/// </summary>
		MacroParameterDescription[] ParameterDescriptions { get; }

		/// <summary>
		/// Value to be shown for editor field
		/// </summary>
		string PlaceholderValue { get; }

		/// <summary>
		/// Evaluate expression, and return best variant, without displaying any additional UI
		/// </summary>
		/// <param name="parameters">Parameters for the macro</param>
		/// <param name="context">Template expression context</param>
		/// <returns>Result to be used at the defining templates expression</returns>
		string EvaluateQuickResult(IMacroParameter[] parameters, IExpressionContext context);

		/// <summary>
		/// Builds a list of result items based on passed context
		/// </summary>
		/// <param name="parameters">Parameters for the macro</param>
		/// <param name="context">Template expression context</param>
		/// <returns>List of result items</returns>
		ILookupItem[] EvaluateLookupItems(IMacroParameter[] parameters, IExpressionContext context);
	}
}
