/*
 * A cloneable macro argument whose text is computed from the expression context.
 */
using System;

namespace JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.LiveTemplates
{
	public interface IMacroParameter : ICloneable
	{
		string GetText(IExpressionContext context);
	}
}
