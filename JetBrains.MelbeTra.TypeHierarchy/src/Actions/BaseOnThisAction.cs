/*
 * Rebuilds the hierarchy panel around the type element currently in the data context. Update also
 * rewrites the menu text to the action's first-seen text followed by the element's long kind,
 * fully qualified name and type parameters. It enables the action only for a valid class,
 * interface or struct that is not already the panel's root.
 */
using JetBrains.MelbeTra.ActionManagement;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.TypeHierarchy.UI;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.TypeHierarchy.Actions
{
    [ActionHandler("TypeHierarchy.BaseOnThis")]
    public class BaseOnThisAction : IActionHandler
    {
        /// <summary>
        /// Formatter set up once in the constructor and reused on every Update.
        /// </summary>
        private DeclaredElementPresenter myPresenter;
        /// <summary>
        /// Captured from the presentation on the first Update, so later updates append to the base
        /// text instead of to a name appended earlier.
        /// </summary>
        private string myOriginalName = null;

        public BaseOnThisAction() {
            myPresenter = new DeclaredElementPresenter();
            myPresenter.ShowEntityKind = EntityKindForm.LONG;
            myPresenter.ShowName = NameStyle.FQN;
            myPresenter.ShowTypeParameters = TypeParameterStyle.SHOW;
        }

        public bool Update( IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate )
        {
            ITypeElement element = context.GetData( DataConstants.DECLARED_ELEMENT ) as ITypeElement;
            if( myOriginalName is null )
                myOriginalName = presentation.Text;

            TypeHierarchyPanel panel = (TypeHierarchyPanel) context.GetData( TypeHierarchyPanel.CURRENT_HIERARCHY_PANEL );
            if (panel is object ) {
                if( element != null ) {
                    string str = myPresenter.Format( element );
                    // The formatted element is passed through StringUtil.Capitalize before being
                    // appended.
                    presentation.Text = myOriginalName + StringUtil.Capitalize( str );
                } else
                    presentation.Text = myOriginalName + "...";
            }

            return ((panel is object) && (element != panel.RootElement) && (element != null) && element.IsValid() && ((element is IClass) || (element is IInterface) || (element is IStruct)));
        }


        public void Execute( IDataContext context, DelegateExecute nextExecute )
        {
            TypeHierarchyPanel panel = (TypeHierarchyPanel) context.GetData( TypeHierarchyPanel.CURRENT_HIERARCHY_PANEL );
            ITypeElement element = (ITypeElement) context.GetData( DataConstants.DECLARED_ELEMENT );
            // Replaces the tree's root with the chosen element; Update has already checked that it
            // is a valid class, interface or struct.
            panel.BuildNewTree( element );
        }
    }
}
