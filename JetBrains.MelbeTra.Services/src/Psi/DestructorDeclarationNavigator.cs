using ChildRole = JetBrains.MelbeTra.Psi.Impl.Tree.ChildRole;
using JetBrains.MelbeTra.Parsing;
namespace JetBrains.MelbeTra.Psi
{
    /// <summary>
    /// Static helpers that walk from a child node up to its destructor declaration, returning null
    /// on any mismatch.
    /// </summary>
    public sealed class DestructorDeclarationNavigator 
    {
    	/// <summary>
    	/// Converts <see cref="this"/> element to its corresponding parent element 
    	/// assuming <see cref="this"/> is a <see cref="IAttribute"/> element.
    	/// </summary>
    	/// <returns>
    	/// Parent element or <c>null</c> if parent other than <see cref="IDestructorDeclaration"/> found.
    	/// </returns>
    	/// <remarks>
    	/// There is only one possiblity when parent element is <see cref="IDestructorDeclaration"/>.
    	/// </remarks>
        public static IDestructorDeclaration GetByAttribute(IAttribute param)
        {
            // A null input returns null. A non-CompositeElement input throws on the cast below.
            if (param == null)
                return null;
            Psi.Impl.Tree.CompositeElement el = (Psi.Impl.Tree.CompositeElement) param;            
            // The same four-level attribute chain as for the other declarations.
            if (el.parent is Psi.Impl.Tree.AttributeListStub)
            {
                if (el.parent.GetChildRole(el) != ChildRole.ATTRIBUTES) return null;
                el = el.parent;
            }else return null;
            if (el.parent is Psi.Impl.Tree.AttributeSectionStub)
            {
                if (el.parent.GetChildRole(el) != ChildRole.ATTRIBUTE_LIST) return null;
                el = el.parent;
            }else return null;
            if (el.parent is Psi.Impl.Tree.AttributeSectionListStub)
            {
                if (el.parent.GetChildRole(el) != ChildRole.ATTRIBUTES) return null;
                el = el.parent;
            }else return null;
            if (el.parent is Psi.Impl.Tree.DestructorDeclarationStub)
            {
                if (el.parent.GetChildRole(el) != ChildRole.CSHARP_ATTRIBUTES) return null;
                el = el.parent;
            }else return null;
            return (IDestructorDeclaration) el;            
        } // end of GetByAttribute(IAttribute param)
                
        /// <summary>
        /// Converts <see cref="this"/> element to its corresponding parent element 
        /// assuming <see cref="this"/> is a <see cref="IBlock"/> element.
        /// </summary>
        /// <returns>
        /// Parent element or <c>null</c> if parent other than <see cref="IDestructorDeclaration"/> found.
        /// </returns>
        /// <remarks>
        /// There is only one possiblity when parent element is <see cref="IDestructorDeclaration"/>.
        /// </remarks>
        public static IDestructorDeclaration GetByBody(IBlock param)
        {
            if (param == null)
                return null;
            Psi.Impl.Tree.CompositeElement el = (Psi.Impl.Tree.CompositeElement) param;
            // Only the destructor's own block slot matches. A nested block returns null.
            if (el.parent is Psi.Impl.Tree.DestructorDeclarationStub)
            {
                if (el.parent.GetChildRole(el) != ChildRole.CSHARP_BLOCK) return null;
                el = el.parent;
            }else return null;
            return (IDestructorDeclaration) el;            
        } // end of GetByBody(IBlock param)
                
        /// <summary>
        /// Private so the class is used only through its static members.
        /// </summary>
        private DestructorDeclarationNavigator()
        {
        } // end of DestructorDeclarationNavigator.DestructorDeclarationNavigator()
                
    } // end of class DestructorDeclarationNavigator
} // end of namespace Psi
