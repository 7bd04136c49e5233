using ChildRole = JetBrains.MelbeTra.Psi.Impl.Tree.ChildRole;
using JetBrains.MelbeTra.Parsing;
namespace JetBrains.MelbeTra.Psi
{
    /// <summary>
    /// Static helpers that walk from a child node up to its constructor declaration. Each step
    /// checks the parent's stub type and the child's role, and returns null on the first mismatch.
    /// </summary>
    public sealed class ConstructorDeclarationNavigator 
    {
    	/// <summary>
    	/// Converts <see cref="this"/> element to its corresponding parent element 
    	/// assuming <see cref="this"/> is a <see cref="IAttribute"/> element.
    	/// </summary>
    	/// <returns>
    	/// Parent element or <c>null</c> if parent other than <see cref="IConstructorDeclaration"/> found.
    	/// </returns>
    	/// <remarks>
    	/// There is only one possiblity when parent element is <see cref="IConstructorDeclaration"/>.
    	/// </remarks>
        public static IConstructorDeclaration GetByAttribute(IAttribute param)
        {
            // A null input returns null. A non-CompositeElement input throws on the cast below.
            if (param == null)
                return null;
            Psi.Impl.Tree.CompositeElement el = (Psi.Impl.Tree.CompositeElement) param;            
            // The attribute must be in an attribute list, the list in a section, and the section
            // in a section list. That section list must fill the attributes slot of the
            // constructor. An attribute anywhere else returns null.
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
            if (el.parent is Psi.Impl.Tree.ConstructorDeclarationStub)
            {
                if (el.parent.GetChildRole(el) != ChildRole.CSHARP_ATTRIBUTES) return null;
                el = el.parent;
            }else return null;
            return (IConstructorDeclaration) el;            
        } // end of GetByAttribute(IAttribute param)
                
        /// <summary>
        /// Converts <see cref="this"/> element to its corresponding parent element 
        /// assuming <see cref="this"/> is a <see cref="IBlock"/> element.
        /// </summary>
        /// <returns>
        /// Parent element or <c>null</c> if parent other than <see cref="IConstructorDeclaration"/> found.
        /// </returns>
        /// <remarks>
        /// There is only one possiblity when parent element is <see cref="IConstructorDeclaration"/>.
        /// </remarks>
        public static IConstructorDeclaration GetByBody(IBlock param)
        {
            if (param == null)
                return null;
            Psi.Impl.Tree.CompositeElement el = (Psi.Impl.Tree.CompositeElement) param;
            // Only the constructor's own block slot matches, so a block nested deeper inside the
            // body returns null.
            if (el.parent is Psi.Impl.Tree.ConstructorDeclarationStub)
            {
                if (el.parent.GetChildRole(el) != ChildRole.CSHARP_BLOCK) return null;
                el = el.parent;
            }else return null;
            return (IConstructorDeclaration) el;            
        } // end of GetByBody(IBlock param)
                
        /// <summary>
        /// Converts <see cref="this"/> element to its corresponding parent element 
        /// assuming <see cref="this"/> is a <see cref="IConstructorInitializer"/> element.
        /// </summary>
        /// <returns>
        /// Parent element or <c>null</c> if parent other than <see cref="IConstructorDeclaration"/> found.
        /// </returns>
        /// <remarks>
        /// There is only one possiblity when parent element is <see cref="IConstructorDeclaration"/>.
        /// </remarks>
        public static IConstructorDeclaration GetByInitializer(IConstructorInitializer param)
        {
            if (param == null)
                return null;
            Psi.Impl.Tree.CompositeElement el = (Psi.Impl.Tree.CompositeElement) param;
            // The initializer is the base or this call, and it must sit directly in the
            // constructor's initializer slot.
            if (el.parent is Psi.Impl.Tree.ConstructorDeclarationStub)
            {
                if (el.parent.GetChildRole(el) != ChildRole.CSHARP_INITIALIZER) return null;
                el = el.parent;
            }else return null;
            return (IConstructorDeclaration) el;            
        } // end of GetByInitializer(IConstructorInitializer param)
                
        /// <summary>
        /// Converts <see cref="this"/> element to its corresponding parent element 
        /// assuming <see cref="this"/> is a <see cref="IParameterDeclaration"/> element.
        /// </summary>
        /// <returns>
        /// Parent element or <c>null</c> if parent other than <see cref="IConstructorDeclaration"/> found.
        /// </returns>
        /// <remarks>
        /// There is only one possiblity when parent element is <see cref="IConstructorDeclaration"/>.
        /// </remarks>
        public static IConstructorDeclaration GetByParameterDeclaration(IParameterDeclaration param)
        {
            if (param == null)
                return null;
            Psi.Impl.Tree.CompositeElement el = (Psi.Impl.Tree.CompositeElement) param;
            // A parameter reaches the constructor through its formal parameter list. For a
            // constructor that list fills the SIGNATURE slot, whereas the operator and delegate
            // navigators expect PARAMETERS.
            if (el.parent is Psi.Impl.Tree.FormalParameterListStub)
            {
                if (el.parent.GetChildRole(el) != ChildRole.CSHARP_PARAMETER) return null;
                el = el.parent;
            }else return null;
            if (el.parent is Psi.Impl.Tree.ConstructorDeclarationStub)
            {
                if (el.parent.GetChildRole(el) != ChildRole.SIGNATURE) return null;
                el = el.parent;
            }else return null;
            return (IConstructorDeclaration) el;            
        } // end of GetByParameterDeclaration(IParameterDeclaration param)
                
        /// <summary>
        /// Private so the class is used only through its static members.
        /// </summary>
        private ConstructorDeclarationNavigator()
        {
        } // end of ConstructorDeclarationNavigator.ConstructorDeclarationNavigator()
                
    } // end of class ConstructorDeclarationNavigator
} // end of namespace Psi
