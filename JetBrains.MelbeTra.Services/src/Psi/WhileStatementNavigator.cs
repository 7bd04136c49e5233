/*
 * Resolves a while statement from its body or its condition. Each time it checks that the child's
 * direct parent is a while-statement stub and that the parent holds the child in the expected
 * role. Any mismatch, or a null argument, returns null.
 */
namespace JetBrains.MelbeTra.Psi
{
    public sealed class WhileStatementNavigator
    {
        private WhileStatementNavigator()
        {
        }
        public static Psi.IWhileStatement GetByBody(Psi.IStatement param)
        {
            if (param == null)
            {
                return null;
            }
            else
            {
                Psi.Impl.Tree.CompositeElement parent = (Psi.Impl.Tree.CompositeElement)param;
                if (parent.parent is Psi.Impl.Tree.WhileStatementStub)
                {
                    // The body role is taken from the shared ChildRole set, while the condition
                    // lookup below compares against a constant defined on the stub type itself.
                    if (parent.parent.GetChildRole(parent) != Psi.Impl.Tree.ChildRole.CSHARP_BODY) return null;
                    parent = (Psi.Impl.Tree.CompositeElement)parent.parent;
                }
                else
                {
                    return null;
                }
                return (Psi.IWhileStatement)parent;
            }
        }
        public static Psi.IWhileStatement GetByCondition(Psi.IExpression param)
        {
            if (param == null)
            {
                return null;
            }
            else
            {
                Psi.Impl.Tree.CompositeElement parent = (Psi.Impl.Tree.CompositeElement)param;
                if (parent.parent is Psi.Impl.Tree.WhileStatementStub)
                {
                    // Only the stub's own condition role is accepted; any other role yields null.
                    if (parent.parent.GetChildRole(parent) != Psi.Impl.Tree.WhileStatementStub.CONDITION) return null;
                    parent = (Psi.Impl.Tree.CompositeElement)parent.parent;
                }
                else
                {
                    return null;
                }
                return (Psi.IWhileStatement)parent;
            }
        }
    }
}
