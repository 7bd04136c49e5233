/*
 * Maps a block back to the unsafe statement that uses it as its body. It climbs one parent link
 * and checks both the parent's type and the child's role.
 */
namespace JetBrains.MelbeTra.Psi
{
    public sealed class UnsafeCodeUnsafeStatementNavigator
    {
        private UnsafeCodeUnsafeStatementNavigator()
        {
        }
        public static Psi.IUnsafeCodeUnsafeStatement GetByBody(Psi.IBlock param)
        {
            if (param == null)
            {
                return null;
            }
            else
            {
                Psi.Impl.Tree.CompositeElement parent = (Psi.Impl.Tree.CompositeElement)param;
                if (parent.parent is Psi.Impl.Tree.UnsafeCodeUnsafeStatementStub)
                {
                    // A block that the unsafe statement holds in any role other than the body
                    // returns null.
                    if (parent.parent.GetChildRole(parent) != Psi.Impl.Tree.ChildRole.CSHARP_BODY) return null;
                    parent = (Psi.Impl.Tree.CompositeElement)parent.parent;
                }
                else
                {
                    return null;
                }
                return (Psi.IUnsafeCodeUnsafeStatement)parent;
            }
        }
    }
}
