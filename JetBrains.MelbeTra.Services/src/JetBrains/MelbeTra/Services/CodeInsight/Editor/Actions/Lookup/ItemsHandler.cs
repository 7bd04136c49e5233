/*
 * Handler given the list of lookup items, as used before the items are shown.
 */
using System.Collections;

namespace JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.Lookup
{
	public delegate void ItemsHandler(object sender, IList items);
}
