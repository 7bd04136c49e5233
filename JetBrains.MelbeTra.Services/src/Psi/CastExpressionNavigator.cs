/*
 * Locates the cast expression above either its operand expression or the reference name of its
 * target type. GetByOp takes one parent step. GetByTypeName takes two, passing through the
 * TypeUsageStub that wraps the name.
 */
namespace JetBrains.MelbeTra.Psi
{
    //-----------------------------------------------------
    // CastExpressionNavigator

    public sealed class CastExpressionNavigator
    {
        private CastExpressionNavigator() { }
      

        public static ICastExpression GetByOp(IExpression param)
        {
            if(param == null)
                return null;

            Psi.Impl.Tree.CompositeElement curChild = ((Psi.Impl.Tree.CompositeElement)param);

            if(curChild.parent is Psi.Impl.Tree.CastExpressionStub)
            {
                // The operand is accepted only in the role named CSHARP_GT, as written here; any
                // other role, including the type slot, gives null.
                if(curChild.parent.GetChildRole(curChild) != Psi.Impl.Tree.ChildRole.CSHARP_GT)
                    return null;
                curChild = curChild.parent;
            }
            else
                return null;

            return ((ICastExpression)(curChild));
        }
        public static ICastExpression GetByTypeName(IReferenceName param)
        {
            if(param == null)
                return null;

            Psi.Impl.Tree.CompositeElement curChild = ((Psi.Impl.Tree.CompositeElement)param);

            // The name must be the CSHARP_TYPE child of a TypeUsageStub, and that usage must be
            // the CSHARP_OPERAND_TYPE child of a CastExpressionStub. This is the same two-step
            // path that AsExpressionNavigator.GetByTypeName follows for as-expressions.
            if(curChild.parent is Psi.Impl.Tree.TypeUsageStub)
            {
                if(curChild.parent.GetChildRole(curChild) != Psi.Impl.Tree.ChildRole.CSHARP_TYPE)
                    return null;
                curChild = curChild.parent;
            }
            else
                return null;

            if(curChild.parent is Psi.Impl.Tree.CastExpressionStub)
            {
                if(curChild.parent.GetChildRole(curChild) != Psi.Impl.Tree.ChildRole.CSHARP_OPERAND_TYPE)
                    return null;
                curChild = curChild.parent;
            }
            else
                return null;

            return ((ICastExpression)(curChild));
        }
    }

}
