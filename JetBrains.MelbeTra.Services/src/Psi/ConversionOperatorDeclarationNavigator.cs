using ChildRole = JetBrains.MelbeTra.Psi.Impl.Tree.ChildRole;
using JetBrains.MelbeTra.Parsing;
namespace JetBrains.MelbeTra.Psi
{
    /// <summary>
    /// Static helpers that walk from a child node up to its conversion operator declaration. They
    /// return null on the first parent type or role that does not match.
    /// </summary>
    public sealed class ConversionOperatorDeclarationNavigator 
    {
    	/// <summary>
    	/// Converts <see cref="this"/> element to its corresponding parent element 
    	/// assuming <see cref="this"/> is a <see cref="IAttribute"/> element.
    	/// </summary>
    	/// <returns>
    	/// Parent element or <c>null</c> if parent other than <see cref="IConversionOperatorDeclaration"/> found.
    	/// </returns>
    	/// <remarks>
    	/// There is only one possiblity when parent element is <see cref="IConversionOperatorDeclaration"/>.
    	/// </remarks>
        public static IConversionOperatorDeclaration GetByAttribute(IAttribute param)
        {
            // A null input returns null. A non-CompositeElement input throws on the cast below.
            if (param == null)
                return null;
            Psi.Impl.Tree.CompositeElement el = (Psi.Impl.Tree.CompositeElement) param;            
            // The same four-step attribute chain as the other declarations: list, section, section
            // list, then the declaration's attributes slot.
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
            if (el.parent is Psi.Impl.Tree.ConversionOperatorDeclarationStub)
            {
                if (el.parent.GetChildRole(el) != ChildRole.CSHARP_ATTRIBUTES) return null;
                el = el.parent;
            }else return null;
            return (IConversionOperatorDeclaration) el;            
        } // end of GetByAttribute(IAttribute param)
                
        /// <summary>
        /// Converts <see cref="this"/> element to its corresponding parent element 
        /// assuming <see cref="this"/> is a <see cref="IBlock"/> element.
        /// </summary>
        /// <returns>
        /// Parent element or <c>null</c> if parent other than <see cref="IConversionOperatorDeclaration"/> found.
        /// </returns>
        /// <remarks>
        /// There is only one possiblity when parent element is <see cref="IConversionOperatorDeclaration"/>.
        /// </remarks>
        public static IConversionOperatorDeclaration GetByBody(IBlock param)
        {
            if (param == null)
                return null;
            Psi.Impl.Tree.CompositeElement el = (Psi.Impl.Tree.CompositeElement) param;
            // Only a block held directly in the operator's block slot matches.
            if (el.parent is Psi.Impl.Tree.ConversionOperatorDeclarationStub)
            {
                if (el.parent.GetChildRole(el) != ChildRole.CSHARP_BLOCK) return null;
                el = el.parent;
            }else return null;
            return (IConversionOperatorDeclaration) el;            
        } // end of GetByBody(IBlock param)
                
        /// <summary>
        /// Converts <see cref="this"/> element to its corresponding parent element 
        /// assuming <see cref="this"/> is a <see cref="IParameterDeclaration"/> element.
        /// </summary>
        /// <returns>
        /// Parent element or <c>null</c> if parent other than <see cref="IConversionOperatorDeclaration"/> found.
        /// </returns>
        /// <remarks>
        /// There is only one possiblity when parent element is <see cref="IConversionOperatorDeclaration"/>.
        /// </remarks>
        public static IConversionOperatorDeclaration GetByParameterDeclaration(IParameterDeclaration param)
        {
            if (param == null)
                return null;
            Psi.Impl.Tree.CompositeElement el = (Psi.Impl.Tree.CompositeElement) param;
            // For a conversion operator, the formal parameter list must fill the PARAMETERS slot,
            // not SIGNATURE.
            if (el.parent is Psi.Impl.Tree.FormalParameterListStub)
            {
                if (el.parent.GetChildRole(el) != ChildRole.CSHARP_PARAMETER) return null;
                el = el.parent;
            }else return null;
            if (el.parent is Psi.Impl.Tree.ConversionOperatorDeclarationStub)
            {
                if (el.parent.GetChildRole(el) != ChildRole.PARAMETERS) return null;
                el = el.parent;
            }else return null;
            return (IConversionOperatorDeclaration) el;            
        } // end of GetByParameterDeclaration(IParameterDeclaration param)
                
        /// <summary>
        /// Private so the class is used only through its static members.
        /// </summary>
        private ConversionOperatorDeclarationNavigator()
        {
        } // end of ConversionOperatorDeclarationNavigator.ConversionOperatorDeclarationNavigator()
                
    } // end of class ConversionOperatorDeclarationNavigator
} // end of namespace Psi
