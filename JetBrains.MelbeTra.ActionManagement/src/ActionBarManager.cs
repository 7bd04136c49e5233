using System.Windows.Forms;

namespace JetBrains.MelbeTra.ActionManagement
{
    /// <summary>
    /// Creates toolbars and context menus and tracks them. The overloads that take a group id
    /// return null when the id does not resolve to a group.
    /// </summary>
    public abstract class ActionBarManager
    {
        /// <summary>
        /// Creates a new actionbar for the passed actiongroup. If actionGroupid is not found null is returned.
        /// </summary>
        public abstract IActionBar CreateActionBar(string actionGroupId);

        /// <summary>
        /// Creates a new actionbar for the passed actiongroup with an owner if actionGroupid is not found null is returned.
        /// </summary>
        public abstract IActionBar CreateActionBar(string actionGroupId, Control owner);

        /// <summary>
        /// Creates a new actionbar for the passed actiongroup
        /// </summary>
        public abstract IActionBar CreateActionBar(IActionGroup actionGroup);


        /// <summary>
        /// Creates a new actionbar for the passed actiongroup with an owner
        /// </summary>
        public abstract IActionBar CreateActionBar(IActionGroup actionGroup, Control owner);

        /// <summary>
        /// Creates a new contextmenu for the passed actiongroup. If actionGroupid is not found null is returned.
        /// </summary>
        public abstract IActionContextMenu CreateActionContextMenu(string actionGroupId);

        /// <summary>
        /// Creates a new contextmenu for the passed actiongroup with an owner if actionGroupid is not found null is returned.
        /// </summary>
        public abstract IActionContextMenu CreateActionContextMenu(string actionGroupId, Control owner);

        /// <summary>
        /// Creates a new contextmenu for the passed actiongroup
        /// </summary>
        public abstract IActionContextMenu CreateActionContextMenu(IActionGroup actionGroup);


        /// <summary>
        /// Creates a new contextmenu for the passed actiongroup with an owner
        /// </summary>
        public abstract IActionContextMenu CreateActionContextMenu(IActionGroup actionGroup, Control owner);

        /// <summary>
        /// Destroys every tracked bar whose group has the given id.
        /// </summary>
        public abstract void DestroyActionBars(string actionbarId);
        /// <summary>
        /// Stops tracking the bar. It does not dispose it.
        /// </summary>
        public abstract void DestroyActionBar(IActionBar actionBar);
    }
}
