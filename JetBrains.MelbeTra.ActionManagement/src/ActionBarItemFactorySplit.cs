/*
 * Turns an IActionWithGroup action into a menu item under parents preferring menu items, otherwise
 * into a split button; others give null.
 */
namespace JetBrains.MelbeTra.ActionManagement
{
    internal class ActionBarItemFactorySplit : IActionBarItemFactory
    {
        public IActionBarItem CreateItem(IActionItemParent parent, IActionBase action)
        {
            var actionSplit = action as IActionWithGroup;
            if (actionSplit == null) return null;

            if (parent.PreferMenuItems) return new ActionStripMenuItem(actionSplit);
            return new ActionStripSplitButton(actionSplit);
        }
    }
}
