/*
 * Turns an ActionGroup into a menu item when the parent prefers menu items, otherwise into a
 * drop-down button; any other action gives null.
 */
namespace JetBrains.MelbeTra.ActionManagement
{
    internal class ActionBarItemFactoryMenu : IActionBarItemFactory
    {
        public IActionBarItem CreateItem(IActionItemParent parent, IActionBase action)
        {
            var actionGroup = action as ActionGroup;
            if (actionGroup == null) return null;
            
            if (parent.PreferMenuItems) return new ActionStripMenuItem(actionGroup);
            return new ActionStripDropDownButton(actionGroup);
        }
    }
}
