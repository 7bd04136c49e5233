/*
 * Switches the panel to a SubTypesHiererchyView of the root element, reported as the
 * INHERITOR_HIERARCHY view type. Because it keeps the default ExtraUpdate, it is offered for every
 * valid root.
 */
using JetBrains.MelbeTra.ActionManagement;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.TypeHierarchy.TypeHierarchy;
using JetBrains.MelbeTra.TypeHierarchy.TypeHierarchy.Views;
using JetBrains.MelbeTra.TypeHierarchy.Views;

namespace JetBrains.MelbeTra.TypeHierarchy.Actions
{
    [ActionHandler( "TypeHierarchy.SubTypesHierarchy" )]
    public class SubTypesHierarchyAction : AbstractShowViewAction
    {
        protected override ITypeHierarchyView CreateView( ITypeElement element )
        {
            return new SubTypesHiererchyView( element );
        }

	    protected override TypeHierarchyViewType ViewType => TypeHierarchyViewType.INHERITOR_HIERARCHY;
    }
}
