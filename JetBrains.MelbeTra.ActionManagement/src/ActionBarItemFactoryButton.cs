/*
 * Turns an UpdatableAction into a menu item when the parent prefers menu items, otherwise into a
 * tool strip button; other actions give null.
 */
namespace JetBrains.MelbeTra.ActionManagement
{
    internal class ActionBarItemFactoryButton : IActionBarItemFactory
    {
        public IActionBarItem CreateItem(IActionItemParent parent, IActionBase action)
        {
            var actualAction = action as UpdatableAction;
            if (actualAction == null) return null;

            if (parent.PreferMenuItems) return new ActionStripMenuItem(actualAction);
            return new ActionStripButton(actualAction);            
        }
    }
}
