using ChildRole = JetBrains.MelbeTra.Psi.Impl.Tree.ChildRole;
using JetBrains.MelbeTra.Parsing;
namespace JetBrains.MelbeTra.Psi
{
    /// <summary>
    /// Static helpers that walk from a child node up to its delegate declaration, returning null on
    /// any mismatch.
    /// </summary>
    public sealed class DelegateDeclarationNavigator 
    {
    	/// <summary>
    	/// Converts <see cref="this"/> element to its corresponding parent element 
    	/// assuming <see cref="this"/> is a <see cref="IAttribute"/> element.
    	/// </summary>
    	/// <returns>
    	/// Parent element or <c>null</c> if parent other than <see cref="IDelegateDeclaration"/> found.
    	/// </returns>
    	/// <remarks>
    	/// There is only one possiblity when parent element is <see cref="IDelegateDeclaration"/>.
    	/// </remarks>
        public static IDelegateDeclaration GetByAttribute(IAttribute param)
        {
            // A null input returns null. A non-CompositeElement input throws on the cast below.
            if (param == null)
                return null;
            Psi.Impl.Tree.CompositeElement el = (Psi.Impl.Tree.CompositeElement) param;            
            // The attribute must pass through list, section and section list, and end in the
            // delegate's attributes slot.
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
            if (el.parent is Psi.Impl.Tree.DelegateDeclarationStub)
            {
                if (el.parent.GetChildRole(el) != ChildRole.CSHARP_ATTRIBUTES) return null;
                el = el.parent;
            }else return null;
            return (IDelegateDeclaration) el;            
        } // end of GetByAttribute(IAttribute param)
                
        /// <summary>
        /// Converts <see cref="this"/> element to its corresponding parent element 
        /// assuming <see cref="this"/> is a <see cref="IParameterDeclaration"/> element.
        /// </summary>
        /// <returns>
        /// Parent element or <c>null</c> if parent other than <see cref="IDelegateDeclaration"/> found.
        /// </returns>
        /// <remarks>
        /// There is only one possiblity when parent element is <see cref="IDelegateDeclaration"/>.
        /// </remarks>
        public static IDelegateDeclaration GetByParameterDeclaration(IParameterDeclaration param)
        {
            if (param == null)
                return null;
            Psi.Impl.Tree.CompositeElement el = (Psi.Impl.Tree.CompositeElement) param;
            // The parameter list must fill the delegate's PARAMETERS slot.
            if (el.parent is Psi.Impl.Tree.FormalParameterListStub)
            {
                if (el.parent.GetChildRole(el) != ChildRole.CSHARP_PARAMETER) return null;
                el = el.parent;
            }else return null;
            if (el.parent is Psi.Impl.Tree.DelegateDeclarationStub)
            {
                if (el.parent.GetChildRole(el) != ChildRole.PARAMETERS) return null;
                el = el.parent;
            }else return null;
            return (IDelegateDeclaration) el;            
        } // end of GetByParameterDeclaration(IParameterDeclaration param)
                
        /// <summary>
        /// Private so the class is used only through its static members.
        /// </summary>
        private DelegateDeclarationNavigator()
        {
        } // end of DelegateDeclarationNavigator.DelegateDeclarationNavigator()
                
    } // end of class DelegateDeclarationNavigator
} // end of namespace Psi
