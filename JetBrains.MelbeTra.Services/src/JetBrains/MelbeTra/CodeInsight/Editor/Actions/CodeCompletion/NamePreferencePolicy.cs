/*
 * Orders name-suggestion lookup items by the length of their typed-in name, with the direction set
 * by the PreferLongerNames code style setting. Any other pair of items compares as equal.
 */
using System.Collections;
using JetBrains.MelbeTra.Psi.CodeStyle;

namespace JetBrains.MelbeTra.CodeInsight.Editor.Actions.CodeCompletion {
	public class NamePreferencePolicy : IComparer {
		#region IComparer Members

		public int Compare(object x, object y) {
			TextLookupItem l1 = x as TextLookupItem;
			TextLookupItem l2 = y as TextLookupItem;

			// Is text field?
			if (l1 != null && l2 != null) {
				// Both items must carry NAME_KEY data. With lengths 5 and 3, the result is 2 when
				// PreferLongerNames is on and -2 when it is off.
				if (l1.GetData(NameSuggestionRule.NAME_KEY) != null && l2.GetData(NameSuggestionRule.NAME_KEY) != null) {
					int l1length = l1.TypeInName.Length;
					int l2length = l2.TypeInName.Length;
					if (CodeStyleSettingsComponent.Instance.CodeStyleSettings.PreferLongerNames)
						return l1length - l2length;
					return l2length - l1length;
				}
			}

			return 0;
		}

		#endregion
	}
}
