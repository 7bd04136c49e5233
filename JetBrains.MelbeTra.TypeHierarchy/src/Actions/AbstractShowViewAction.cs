/*
 * Base class for the toolbar handlers that switch the hierarchy panel between views. Update reads
 * the current panel from the data context. It disables the action when there is no panel or when
 * the panel's root element is no longer valid, and otherwise asks the subclass hook ExtraUpdate
 * whether this view applies to the root. Execute swaps in the view that the subclass builds from
 * the panel's root element.
 */
using JetBrains.MelbeTra.ActionManagement;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.TypeHierarchy.TypeHierarchy;
using JetBrains.MelbeTra.TypeHierarchy.TypeHierarchy.Views;
using JetBrains.MelbeTra.TypeHierarchy.UI;

namespace JetBrains.MelbeTra.TypeHierarchy.Actions
{
    public abstract class AbstractShowViewAction : IActionHandler
    {
        /// <summary>
        /// Called only from Execute, and always with the panel's current root element.
        /// </summary>
        protected abstract ITypeHierarchyView CreateView( ITypeElement element );
        protected abstract TypeHierarchyViewType ViewType { get; }

        public bool Update( IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate )
        {
            CheckedActionPresentation chkPresentation = (CheckedActionPresentation) presentation;
            TypeHierarchyPanel panel = (TypeHierarchyPanel) context.GetData( TypeHierarchyPanel.CURRENT_HIERARCHY_PANEL );
            if( panel is null || !panel.RootElement.IsValid() ) {
                chkPresentation.Checked = false;
                return false;
            }

            var checkedViewType = ExtraUpdate( panel.RootElement );

            // The check mark shows only when the view applies to the root and the panel already
            // shows this view type; a view ruled out by ExtraUpdate is both disabled and
            // unchecked.
            chkPresentation.Checked = (checkedViewType && panel.IsSelected( ViewType ));

            return checkedViewType;
        }


        public void Execute( IDataContext context, DelegateExecute nextExecute )
        {
            TypeHierarchyPanel panel = (TypeHierarchyPanel) context.GetData( TypeHierarchyPanel.CURRENT_HIERARCHY_PANEL );
            // Relies on Update having returned true, so the panel is used without a null check.
            panel.SetView( CreateView( panel.RootElement ) );
        }

        /// <summary>
        /// Hook for subclasses to rule out this view for some root kinds; the default allows every
        /// root.
        /// </summary>
        protected virtual bool ExtraUpdate( ITypeElement rootElement ) { return true; }
    }
}
