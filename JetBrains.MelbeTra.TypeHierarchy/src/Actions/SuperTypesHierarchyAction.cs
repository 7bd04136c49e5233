/*
 * Switches the panel to a SuperTypesHiererchyView of the root element, reported as the
 * SUPERTYPE_HIERARCHY view type. Because it keeps the default ExtraUpdate, it is offered for every
 * valid root.
 */
using JetBrains.MelbeTra.ActionManagement;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.TypeHierarchy.TypeHierarchy;
using JetBrains.MelbeTra.TypeHierarchy.TypeHierarchy.Views;
using JetBrains.MelbeTra.TypeHierarchy.Views;

namespace JetBrains.MelbeTra.TypeHierarchy.Actions
{
    [ActionHandler( "TypeHierarchy.SuperTypesHierarchy" )]
    public class SuperTypesHierarchyAction : AbstractShowViewAction
    {
        protected override ITypeHierarchyView CreateView( ITypeElement element )
        {
            return new SuperTypesHiererchyView( element );
        }

	    protected override TypeHierarchyViewType ViewType => TypeHierarchyViewType.SUPERTYPE_HIERARCHY;
    }
}
