using System;
using JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.Lookup;

namespace JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.LiveTemplates
{
	/// <summary>
	/// Expression that fills a template field.
	/// </summary>
	public interface ITemplateExpression : ICloneable
	{
		/// <summary>
		/// Allows returning immediate result, by caller algorithm predicted as most applicable
		/// </summary>
		/// <returns></returns>
		string EvaluateQuickResult(IExpressionContext context);

		/// <summary>
		/// Candidate values offered for the field in a lookup.
		/// </summary>
		LookupItems GetLookupItems(IExpressionContext context);

		/// <summary>
		/// Serializes expression to string or CDATA element
		/// </summary>
		/// <returns>Serialized string value</returns>
		string Serialize();
	}
}
