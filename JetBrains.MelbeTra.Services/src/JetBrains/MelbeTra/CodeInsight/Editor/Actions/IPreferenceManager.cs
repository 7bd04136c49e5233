/*
 * Picks the single best preferred lookup item from a list of items.
 */
using System.Collections;

using JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.Lookup;

namespace JetBrains.MelbeTra.CodeInsight.Editor.Actions
{
	public interface IPreferenceManager
	{
		ILookupItem GetBestPreferredItem(IList items);
	}
}
