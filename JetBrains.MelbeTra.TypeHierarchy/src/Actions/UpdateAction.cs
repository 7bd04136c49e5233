/*
 * Refreshes the views of the current hierarchy panel. The action is enabled only when a panel
 * exists and its root element is still valid, so a root that has become invalid blocks the
 * refresh.
 */
using JetBrains.MelbeTra.ActionManagement;
using JetBrains.MelbeTra.TypeHierarchy.UI;

namespace JetBrains.MelbeTra.TypeHierarchy.Actions
{
    [ActionHandler( "TypeHierarchy.Update" )]
    public class UpdateAction : IActionHandler
    {
        public bool Update( IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate )
        {
            TypeHierarchyPanel panel = (TypeHierarchyPanel) context.GetData( TypeHierarchyPanel.CURRENT_HIERARCHY_PANEL );
            return ((panel is object) && panel.RootElement.IsValid());
        }


        public void Execute( IDataContext context, DelegateExecute nextExecute )
        {
            TypeHierarchyPanel panel = (TypeHierarchyPanel) context.GetData( TypeHierarchyPanel.CURRENT_HIERARCHY_PANEL );
            panel.RefreshViews();
        }
    }
}
