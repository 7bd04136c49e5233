/*
 * Finds the fixed-pointer declarations that own a given child node by climbing the syntax tree one
 * parent at a time. At each step it checks both the parent's type and the role in which the parent
 * holds the child. GetByInitial climbs one level and returns a single declaration or null.
 * GetByScalarTypeName climbs two levels, from a type name through its type usage to the fixed
 * statement, and then collects that statement's pointer declarations.
 */
namespace JetBrains.MelbeTra.Psi
{
    public sealed class UnsafeCodeFixedPointerDeclarationNavigator
    {
        private UnsafeCodeFixedPointerDeclarationNavigator()
        {
        }
        public static Psi.IUnsafeCodeFixedPointerDeclaration GetByInitial(Psi.IVariableInitializer param)
        {
            if (param == null)
            {
                return null;
            }
            else
            {
                // The cast throws InvalidCastException when the argument is not a
                // CompositeElement, so callers must pass nodes from this tree implementation.
                Psi.Impl.Tree.CompositeElement parent = (Psi.Impl.Tree.CompositeElement)param;
                if (parent.parent is Psi.Impl.Tree.UnsafeCodeFixedPointerDeclarationStub)
                {
                    if (parent.parent.GetChildRole(parent) != Psi.Impl.Tree.ChildRole.CSHARP_INITIALIZER) return null;
                    parent = (Psi.Impl.Tree.CompositeElement)parent.parent;
                }
                else
                {
                    return null;
                }
                return (Psi.IUnsafeCodeFixedPointerDeclaration)parent;
            }
        }
        /// <summary>
        /// A null argument gives null, but every failed match after that gives an empty array, so
        /// callers must handle both.
        /// </summary>
        public static Psi.IUnsafeCodeFixedPointerDeclaration[] GetByScalarTypeName(Psi.IReferenceName param)
        {
            if (param == null)
            {
                return null;
            }
            else
            {
                Psi.Impl.Tree.CompositeElement parent = (Psi.Impl.Tree.CompositeElement)param;
                if (parent.parent is Psi.Impl.Tree.TypeUsageStub)
                {
                    if (parent.parent.GetChildRole(parent) != Psi.Impl.Tree.ChildRole.CSHARP_TYPE) return new Psi.IUnsafeCodeFixedPointerDeclaration[] { };
                    parent = (Psi.Impl.Tree.CompositeElement)parent.parent;
                }
                else
                {
                    return new Psi.IUnsafeCodeFixedPointerDeclaration[] { };
                }
                // Second level: the type usage must itself be the type child of a fixed statement,
                // or the result is an empty array.
                if (parent.parent is Psi.Impl.Tree.UnsafeCodeFixedStatementStub)
                {
                    if (parent.parent.GetChildRole(parent) != Psi.Impl.Tree.ChildRole.CSHARP_TYPE) return new Psi.IUnsafeCodeFixedPointerDeclaration[] { };
                    parent = (Psi.Impl.Tree.CompositeElement)parent.parent;
                }
                else
                {
                    return new Psi.IUnsafeCodeFixedPointerDeclaration[] { };
                }
                Psi.IUnsafeCodeFixedPointerDeclaration[] result = EmptyArrays.EMPTY_IUnsafeCodeFixedPointerDeclaration;
                // Returns the fixed statement's children in the pointer-declaration role. In C#
                // one fixed statement's type is shared by all its declarators, so one type name
                // can lead to several declarations.
                result = (Psi.IUnsafeCodeFixedPointerDeclaration[])parent.FindChildrenByRole(Psi.Impl.Tree.ChildRole.CSHARP_UNSAFE_CODE_FIXED_POINTER_DECLARATION, result);
                return result;
            }
        }
    }
}
