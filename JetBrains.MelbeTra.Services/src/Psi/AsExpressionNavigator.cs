/*
 * Walks up the parse tree from a child node to the as-expression node that encloses it. It returns
 * null when a parent is not of the expected stub type or holds the child in a different role. Each
 * step casts the current node to CompositeElement, tests its parent's type, and asks the parent
 * for the child's role before moving up.
 */
namespace JetBrains.MelbeTra.Psi
{
    //-----------------------------------------------------
    // AsExpressionNavigator

    public sealed class AsExpressionNavigator
    {
        private AsExpressionNavigator() { }
      

        public static IAsExpression GetByOperand(IExpression param)
        {
            if(param == null)
                return null;

            Psi.Impl.Tree.CompositeElement curChild = ((Psi.Impl.Tree.CompositeElement)param);

            if(curChild.parent is Psi.Impl.Tree.AsExpressionStub)
            {
                if(curChild.parent.GetChildRole(curChild) != Psi.Impl.Tree.ChildRole.CSHARP_OPERAND)
                    return null;
                curChild = curChild.parent;
            }
            else
                return null;

            return ((IAsExpression)(curChild));
        }
        /// <summary>
        /// Takes two steps up. The name must sit in a TypeUsageStub in the CSHARP_TYPE role, and
        /// that type usage must sit in an AsExpressionStub in the CSHARP_OPERAND_TYPE role; failing
        /// either check gives null.
        /// </summary>
        public static IAsExpression GetByTypeName(IReferenceName param)
        {
            if(param == null)
                return null;

            Psi.Impl.Tree.CompositeElement curChild = ((Psi.Impl.Tree.CompositeElement)param);

            if(curChild.parent is Psi.Impl.Tree.TypeUsageStub)
            {
                if(curChild.parent.GetChildRole(curChild) != Psi.Impl.Tree.ChildRole.CSHARP_TYPE)
                    return null;
                curChild = curChild.parent;
            }
            else
                return null;

            if(curChild.parent is Psi.Impl.Tree.AsExpressionStub)
            {
                if(curChild.parent.GetChildRole(curChild) != Psi.Impl.Tree.ChildRole.CSHARP_OPERAND_TYPE)
                    return null;
                curChild = curChild.parent;
            }
            else
                return null;

            return ((IAsExpression)(curChild));
        }
    }

}
