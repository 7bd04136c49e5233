using ChildRole = JetBrains.MelbeTra.Psi.Impl.Tree.ChildRole;
using JetBrains.MelbeTra.Parsing;
namespace JetBrains.MelbeTra.Psi
{
    /// <summary>
    /// Static helpers that walk from a child node up to an enclosing constant declaration. Every
    /// step checks both the parent's stub type and the role the child holds in it, so a node of the
    /// right type in the wrong slot is rejected.
    /// </summary>
    public sealed class ConstantDeclarationNavigator 
    {
    	/// <summary>
    	/// Converts <see cref="this"/> element to its corresponding parent element 
    	/// assuming <see cref="this"/> is a <see cref="IAttribute"/> element.
    	/// </summary>
    	/// <returns>
    	/// Parent elements or an empty array if parent other than <see cref="IConstantDeclaration"/> found.
    	/// </returns>
    	/// <remarks>
    	/// There is only one possiblity when parent element is <see cref="IConstantDeclaration"/>.
    	/// </remarks>
        public static IConstantDeclaration[] GetByAttribute(IAttribute param)
        {
            // A null input yields null, not an empty array, so callers must check for both.
            if (param == null)
                return null;
            // The cast throws if the node is not a CompositeElement, so only tree nodes built on
            // that base may be passed in.
            Psi.Impl.Tree.CompositeElement el = (Psi.Impl.Tree.CompositeElement) param;            
            // The attribute must sit in an attribute list. The list must sit in a section, the
            // section in a section list, and that list in the multiple-constant declaration. Any
            // break in this chain returns an empty array.
            if (el.parent is Psi.Impl.Tree.AttributeListStub)
            {
                if (el.parent.GetChildRole(el) != ChildRole.ATTRIBUTES) return new IConstantDeclaration[] { };
                el = el.parent;
            }else return new IConstantDeclaration[] { };
            if (el.parent is Psi.Impl.Tree.AttributeSectionStub)
            {
                if (el.parent.GetChildRole(el) != ChildRole.ATTRIBUTE_LIST) return new IConstantDeclaration[] { };
                el = el.parent;
            }else return new IConstantDeclaration[] { };
            if (el.parent is Psi.Impl.Tree.AttributeSectionListStub)
            {
                if (el.parent.GetChildRole(el) != ChildRole.ATTRIBUTES) return new IConstantDeclaration[] { };
                el = el.parent;
            }else return new IConstantDeclaration[] { };
            // Attributes are attached to the multiple-constant declaration as a whole, not to each
            // constant. So one attribute maps to every constant declared together in that
            // statement.
            if (el.parent is Psi.Impl.Tree.MultipleConstantDeclarationStub)
            {
                if (el.parent.GetChildRole(el) != ChildRole.CSHARP_ATTRIBUTES) return new IConstantDeclaration[] { };
                el = el.parent;
            }else return new IConstantDeclaration[] { };
            // The empty array is passed as a typed template, so FindChildrenByRole can return an
            // array of IConstantDeclaration. The cast on the next line depends on that element
            // type.
            IConstantDeclaration[] resultElements=EmptyArrays.EMPTY_IConstantDeclaration; 
            // For example, for "const int a = 1, b = 2;" this returns both declarations, a and b,
            // in one array.
            resultElements =(IConstantDeclaration[])el.FindChildrenByRole(ChildRole.CONSTANT_DECLARATION, resultElements);
            return resultElements;            
        } // end of GetByAttribute(IAttribute param)
                
        /// <summary>
        /// Converts <see cref="this"/> element to its corresponding parent element 
        /// assuming <see cref="this"/> is a <see cref="IReferenceName"/> element.
        /// </summary>
        /// <returns>
        /// Parent elements or an empty array if parent other than <see cref="IConstantDeclaration"/> found.
        /// </returns>
        /// <remarks>
        /// There is only one possiblity when parent element is <see cref="IConstantDeclaration"/>.
        /// </remarks>
        public static IConstantDeclaration[] GetByScalarTypeName(IReferenceName param)
        {
            // A null input yields null. Any mismatch on the way up yields an empty array.
            if (param == null)
                return null;
            Psi.Impl.Tree.CompositeElement el = (Psi.Impl.Tree.CompositeElement) param;
            // The type name must be the type of a type usage, and that usage the type of the
            // multiple-constant declaration. Because the type is shared, all constants declared
            // together are returned.
            if (el.parent is Psi.Impl.Tree.TypeUsageStub)
            {
                if (el.parent.GetChildRole(el) != ChildRole.CSHARP_TYPE) return new IConstantDeclaration[] { };
                el = el.parent;
            }else return new IConstantDeclaration[] { };
            if (el.parent is Psi.Impl.Tree.MultipleConstantDeclarationStub)
            {
                if (el.parent.GetChildRole(el) != ChildRole.CSHARP_TYPE) return new IConstantDeclaration[] { };
                el = el.parent;
            }else return new IConstantDeclaration[] { };
            IConstantDeclaration[] resultElements=EmptyArrays.EMPTY_IConstantDeclaration; 
            resultElements =(IConstantDeclaration[])el.FindChildrenByRole(ChildRole.CONSTANT_DECLARATION, resultElements);
            return resultElements;            
        } // end of GetByScalarTypeName(IReferenceName param)
                
        /// <summary>
        /// Converts <see cref="this"/> element to its corresponding parent element 
        /// assuming <see cref="this"/> is a <see cref="IExpression"/> element.
        /// </summary>
        /// <returns>
        /// Parent element or <c>null</c> if parent other than <see cref="IConstantDeclaration"/> found.
        /// </returns>
        /// <remarks>
        /// There is only one possiblity when parent element is <see cref="IConstantDeclaration"/>.
        /// </remarks>
        public static IConstantDeclaration GetByValueExpression(IExpression param)
        {
            // Unlike the other two lookups here, this returns a single declaration. The value
            // expression belongs to exactly one constant.
            if (param == null)
                return null;
            Psi.Impl.Tree.CompositeElement el = (Psi.Impl.Tree.CompositeElement) param;
            if (el.parent is Psi.Impl.Tree.ConstantDeclarationStub)
            {
                // Only the constant-expression slot counts, so any other expression child of the
                // declaration returns null.
                if (el.parent.GetChildRole(el) != ChildRole.CSHARP_CONSTANT_EXPRESSION) return null;
                el = el.parent;
            }else return null;
            return (IConstantDeclaration) el;            
        } // end of GetByValueExpression(IExpression param)
                
        /// <summary>
        /// Private so the class is used only through its static members.
        /// </summary>
        private ConstantDeclarationNavigator()
        {
        } // end of ConstantDeclarationNavigator.ConstantDeclarationNavigator()
                
    } // end of class ConstantDeclarationNavigator
} // end of namespace Psi
