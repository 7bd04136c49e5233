/*
 * Toggles whether the hierarchy panel follows the selection into source. Update shows the panel's
 * NeedAutoNavigateToSource flag as the check mark and disables the action when the context holds
 * no panel; Execute flips that flag.
 */
using JetBrains.MelbeTra.ActionManagement;
using JetBrains.MelbeTra.TypeHierarchy.UI;

namespace JetBrains.MelbeTra.TypeHierarchy.Actions
{
    [ActionHandler( "TypeHierarchy.AutoScroll" )]
    public class AutoScrollAction : IActionHandler
    {
        public bool Update( IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate )
        {
            var chkPresentation = (CheckedActionPresentation) presentation;
            var panel = (TypeHierarchyPanel) context.GetData( TypeHierarchyPanel.CURRENT_HIERARCHY_PANEL );
            if( panel is null )
                return false;

            chkPresentation.Checked = panel.NeedAutoNavigateToSource;

            return true;
        }

        public void Execute( IDataContext context, DelegateExecute nextExecute )
        {
            var panel = (TypeHierarchyPanel) context.GetData( TypeHierarchyPanel.CURRENT_HIERARCHY_PANEL );
            panel.NeedAutoNavigateToSource = !panel.NeedAutoNavigateToSource;
        }
    }
}
