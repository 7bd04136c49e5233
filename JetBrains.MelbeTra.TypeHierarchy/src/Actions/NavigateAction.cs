/*
 * Opens the source of the node selected in the current hierarchy panel. The action is enabled only
 * when the data context holds a panel, and Execute passes true to NavigateToSelectedElement.
 */
using JetBrains.MelbeTra.ActionManagement;
using JetBrains.MelbeTra.TypeHierarchy.UI;

namespace JetBrains.MelbeTra.TypeHierarchy.Actions
{
    [ActionHandler( "TypeHierarchy.Navigate" )]
    public class NavigateAction : IActionHandler
    {
        public bool Update( IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate )
        {
            return context.CheckAllNotNull( TypeHierarchyPanel.CURRENT_HIERARCHY_PANEL );
        }

        public void Execute( IDataContext context, DelegateExecute nextExecute )
        {
            var panel = (TypeHierarchyPanel) context.GetData( TypeHierarchyPanel.CURRENT_HIERARCHY_PANEL );
            panel.NavigateToSelectedElement( true );
        }
    }
}
