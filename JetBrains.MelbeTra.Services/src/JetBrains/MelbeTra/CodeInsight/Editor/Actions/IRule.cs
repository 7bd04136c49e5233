/*
 * A completion rule: first check whether it applies to a context, then apply it to the context and
 * the result list.
 */
using System.Collections;

using JetBrains.MelbeTra.CodeInsight.Editor.Actions.CodeCompletion;

namespace JetBrains.MelbeTra.CodeInsight.Editor.Actions
{
	public interface IRule
	{
		bool IsApplicable(CodeCompletionContext context);
		void Apply(CodeCompletionContext context, IList result);
	}
}
