/*
 * Orders completion items by a chain of policies, and the first nonzero result wins. Variable
 * preference applies only when both items carry declared elements, then name preference applies,
 * then statistics built from the completion context.
 */
using System.Collections;
using JetBrains.UI.RichText;

using JetBrains.MelbeTra.CodeInsight.Editor.Actions.CodeCompletion;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.Lookup;

namespace JetBrains.MelbeTra.CodeInsight.Editor.Actions.CodeCompletion
{
	public class BasicCompletionPolicy: IComparer
	{
		private StatisticalCompletionPolicy myStatisticalCompletionPolicy;
		private VariablePreferencePolicy myVariablePreferencePolicy = new VariablePreferencePolicy();
		private NamePreferencePolicy myNamePreferencePolicy = new NamePreferencePolicy();

		public BasicCompletionPolicy(CodeCompletionContext context)
		{
			myStatisticalCompletionPolicy = new StatisticalCompletionPolicy(context);
		}

		public int Compare(object x, object y)
		{
			LookupItemBase cx = x as LookupItemBase;
			LookupItemBase cy = y as LookupItemBase;

			// Objects that are not lookup items compare as equal, so their relative order is left
			// to the caller's sort.
			if (cx == null || cy == null)
				return 0;

			IDeclaredElementLookupItem item1 = x as IDeclaredElementLookupItem;
			IDeclaredElementLookupItem item2 = y as IDeclaredElementLookupItem;

			if (item1 != null && item2 != null)
			{
				// When either side lacks a declared element, this step is skipped and the chain
				// starts at name preference.
				int variableOrder = myVariablePreferencePolicy.Compare(x, y);
				if (variableOrder != 0)
					return variableOrder;
			}

			int nameOrder = myNamePreferencePolicy.Compare(x, y);
			if (nameOrder != 0)
				return nameOrder;

			// Statistics break any tie left by the preference policies.
			return myStatisticalCompletionPolicy.Compare(x, y);
		}
	}
}
