/*
 * Finds the using statement that owns a given child: its body statement, its resource expression,
 * or a local variable declaration inside its variable list. The first two lookups climb one parent
 * link. The declaration lookup climbs two, first to the multiple-declaration node and then to the
 * using statement. At every level the parent's type and the child's role must match, or the result
 * is null.
 */
namespace JetBrains.MelbeTra.Psi
{
    public sealed class UsingStatementNavigator
    {
        private UsingStatementNavigator()
        {
        }
        public static Psi.IUsingStatement GetByBody(Psi.IStatement param)
        {
            if (param == null)
            {
                return null;
            }
            else
            {
                Psi.Impl.Tree.CompositeElement parent = (Psi.Impl.Tree.CompositeElement)param;
                if (parent.parent is Psi.Impl.Tree.UsingStatementStub)
                {
                    if (parent.parent.GetChildRole(parent) != Psi.Impl.Tree.ChildRole.CSHARP_BODY) return null;
                    parent = (Psi.Impl.Tree.CompositeElement)parent.parent;
                }
                else
                {
                    return null;
                }
                return (Psi.IUsingStatement)parent;
            }
        }
        public static Psi.IUsingStatement GetByExpression(Psi.IExpression param)
        {
            if (param == null)
            {
                return null;
            }
            else
            {
                Psi.Impl.Tree.CompositeElement parent = (Psi.Impl.Tree.CompositeElement)param;
                if (parent.parent is Psi.Impl.Tree.UsingStatementStub)
                {
                    // An expression counts only in the using-statement expression role, which is
                    // separate from the body and variable roles.
                    if (parent.parent.GetChildRole(parent) != Psi.Impl.Tree.ChildRole.CSHARP_USING_STATEMENT_EXPRESSION) return null;
                    parent = (Psi.Impl.Tree.CompositeElement)parent.parent;
                }
                else
                {
                    return null;
                }
                return (Psi.IUsingStatement)parent;
            }
        }
        /// <summary>
        /// Takes a single declarator, such as one of several in using (var a = x, b = y), and
        /// reaches the statement through the declaration list that holds them.
        /// </summary>
        public static Psi.IUsingStatement GetByVariableDeclaration(Psi.ILocalVariableDeclaration param)
        {
            if (param == null)
            {
                return null;
            }
            else
            {
                Psi.Impl.Tree.CompositeElement parent = (Psi.Impl.Tree.CompositeElement)param;
                if (parent.parent is Psi.Impl.Tree.MultipleLocalVariableDeclarationStub)
                {
                    if (parent.parent.GetChildRole(parent) != Psi.Impl.Tree.ChildRole.CSHARP_LOCAL_VARIABLE_DECLARATION) return null;
                    parent = (Psi.Impl.Tree.CompositeElement)parent.parent;
                }
                else
                {
                    return null;
                }
                // Second level: the declaration list must be the using statement's variable child,
                // or the result is null. Declarations in lists held anywhere else therefore do not
                // resolve.
                if (parent.parent is Psi.Impl.Tree.UsingStatementStub)
                {
                    if (parent.parent.GetChildRole(parent) != Psi.Impl.Tree.ChildRole.CSHARP_USING_STATEMENT_VARIABLE) return null;
                    parent = (Psi.Impl.Tree.CompositeElement)parent.parent;
                }
                else
                {
                    return null;
                }
                return (Psi.IUsingStatement)parent;
            }
        }
    }
}
