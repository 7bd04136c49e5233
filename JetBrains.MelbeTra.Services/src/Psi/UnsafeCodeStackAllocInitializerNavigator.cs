namespace JetBrains.MelbeTra.Psi
{
    /// <summary>
    /// Static-only helper mapping a dimension expression to its stack-alloc initializer.
    /// </summary>
    public sealed class UnsafeCodeStackAllocInitializerNavigator
    {
        private UnsafeCodeStackAllocInitializerNavigator()
        {
        }
        /// <summary>
        /// The child must sit in the size-expression role of the initializer; in any other
        /// role, or under another parent type, the result is null.
        /// </summary>
        public static Psi.IUnsafeCodeStackAllocInitializer GetByDimExpr(Psi.IExpression param)
        {
            if (param == null)
            {
                return null;
            }
            else
            {
                Psi.Impl.Tree.CompositeElement parent = (Psi.Impl.Tree.CompositeElement)param;
                if (parent.parent is Psi.Impl.Tree.UnsafeCodeStackAllocInitializerStub)
                {
                    if (parent.parent.GetChildRole(parent) != Psi.Impl.Tree.UnsafeCodeStackAllocInitializerStub.EXPR) return null;
                    parent = (Psi.Impl.Tree.CompositeElement)parent.parent;
                }
                else
                {
                    return null;
                }
                return (Psi.IUnsafeCodeStackAllocInitializer)parent;
            }
        }
    }
}
