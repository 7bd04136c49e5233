/*
 * Resolves a fixed statement from one of its children, either the body statement or a pointer
 * declaration. Each method climbs exactly one parent link and checks that the parent is a
 * fixed-statement stub holding the child in the expected role. Any mismatch returns null, and a
 * null argument also gives null.
 */
namespace JetBrains.MelbeTra.Psi
{
    public sealed class UnsafeCodeFixedStatementNavigator
    {
        private UnsafeCodeFixedStatementNavigator()
        {
        }
        public static Psi.IUnsafeCodeFixedStatement GetByBody(Psi.IStatement param)
        {
            if (param == null)
            {
                return null;
            }
            else
            {
                Psi.Impl.Tree.CompositeElement parent = (Psi.Impl.Tree.CompositeElement)param;
                if (parent.parent is Psi.Impl.Tree.UnsafeCodeFixedStatementStub)
                {
                    if (parent.parent.GetChildRole(parent) != Psi.Impl.Tree.ChildRole.CSHARP_BODY) return null;
                    parent = (Psi.Impl.Tree.CompositeElement)parent.parent;
                }
                else
                {
                    return null;
                }
                return (Psi.IUnsafeCodeFixedStatement)parent;
            }
        }
        /// <summary>
        /// Any declaration among several in the same fixed statement maps to that same statement,
        /// since only the direct parent is checked.
        /// </summary>
        public static Psi.IUnsafeCodeFixedStatement GetByPointerDeclaration(Psi.IUnsafeCodeFixedPointerDeclaration param)
        {
            if (param == null)
            {
                return null;
            }
            else
            {
                // Throws InvalidCastException on a declaration that is not a CompositeElement.
                Psi.Impl.Tree.CompositeElement parent = (Psi.Impl.Tree.CompositeElement)param;
                if (parent.parent is Psi.Impl.Tree.UnsafeCodeFixedStatementStub)
                {
                    if (parent.parent.GetChildRole(parent) != Psi.Impl.Tree.ChildRole.CSHARP_UNSAFE_CODE_FIXED_POINTER_DECLARATION) return null;
                    parent = (Psi.Impl.Tree.CompositeElement)parent.parent;
                }
                else
                {
                    return null;
                }
                return (Psi.IUnsafeCodeFixedStatement)parent;
            }
        }
    }
}
