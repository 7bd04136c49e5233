/*
 * Collapses every node of the current hierarchy panel. Update enables the action only when the
 * context holds a panel, which lets Execute cast and use the panel without a null check.
 */
using JetBrains.MelbeTra.ActionManagement;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.TypeHierarchy.UI;

namespace JetBrains.MelbeTra.TypeHierarchy.src.Actions
{
    [ActionHandler("TypeHierarchy.CollapseAll")]
    public class CollapseAllAction : IActionHandler
    {
        public bool Update( IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate )
        {
            return context.CheckAllNotNull( TypeHierarchyPanel.CURRENT_HIERARCHY_PANEL );
        }

        public void Execute( IDataContext context, DelegateExecute nextExecute )
        {
            var panel = (TypeHierarchyPanel) context.GetData( TypeHierarchyPanel.CURRENT_HIERARCHY_PANEL );
            panel.CollapseAll();
        }
    }
}
