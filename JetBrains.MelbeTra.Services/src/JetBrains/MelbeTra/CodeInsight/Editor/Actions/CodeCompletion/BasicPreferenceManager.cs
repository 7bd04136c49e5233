/*
 * Picks the single best item from a list by a linear scan with the injected comparer.
 */
using System;
using System.Collections;
using JetBrains.UI.RichText;

using JetBrains.MelbeTra.CodeInsight.Editor.Actions.CodeCompletion;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.Lookup;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.CodeInsight.Editor.Actions.CodeCompletion
{
	public class BasicPreferenceManager: IPreferenceManager
	{
		private IComparer myComparer;

		public BasicPreferenceManager(IComparer comparer)
		{
			myComparer = comparer;
		}

		public ILookupItem GetBestPreferredItem(IList items)
		{
			// An empty list yields null.
			if (items.Count == 0)
				return null;

			Object bestItem = null;
			foreach(Object item in items)
			{
				if (bestItem == null)
					bestItem = item;
				else
					if (myComparer.Compare(bestItem, item) < 0)
					bestItem = item;
			}

			return (ILookupItem) bestItem;
		}
	}
}
