/*
 * Switches the panel to a ClassHierarchyView built on the root element, reported as the
 * CLASS_HIERARCHY view type.
 */
using JetBrains.MelbeTra.ActionManagement;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.TypeHierarchy.TypeHierarchy;
using JetBrains.MelbeTra.TypeHierarchy.TypeHierarchy.Views;
using JetBrains.MelbeTra.TypeHierarchy.Views;

namespace JetBrains.MelbeTra.TypeHierarchy.Actions
{
    [ActionHandler( "TypeHierarchy.ClassHierarchy" )]
    public class ClassHierarchyAction : AbstractShowViewAction
    {
        protected override ITypeHierarchyView CreateView( ITypeElement element )
        {
            return new ClassHierarchyView( element );
        }

	    protected override TypeHierarchyViewType ViewType => TypeHierarchyViewType.CLASS_HIERARCHY;


	    /// <summary>
	    /// When the root is an interface, the class view is disabled and never checked.
	    /// </summary>
	    protected override bool ExtraUpdate( ITypeElement rootElement ) { return (!(rootElement is IInterface)); }
    }
}
