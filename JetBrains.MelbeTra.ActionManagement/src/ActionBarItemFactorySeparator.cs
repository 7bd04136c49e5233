/*
 * Wraps a Separator action in an ActionStripSeparator whatever the parent is; any action that is
 * not a Separator gives null.
 */
namespace JetBrains.MelbeTra.ActionManagement
{
    internal class ActionBarItemFactorySeparator : IActionBarItemFactory
    {
        public IActionBarItem CreateItem(IActionItemParent parent, IActionBase action)
        {
            var actionSeparator = action as Separator;
            if (actionSeparator == null) return null;
            return new ActionStripSeparator(actionSeparator);   
        }
    }
}
