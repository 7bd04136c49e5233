/*
 * Finds the assignment expression that directly holds a given expression, one parent step up, and
 * tells the two sides apart by the role the AssignmentExpressionStub reports for the child.
 */
namespace JetBrains.MelbeTra.Psi
{
    //-----------------------------------------------------
    // AssignmentExpressionNavigator

    public sealed class AssignmentExpressionNavigator
    {
        private AssignmentExpressionNavigator() { }
      

        public static IAssignmentExpression GetByDest(IExpression param)
        {
            if(param == null)
                return null;

            Psi.Impl.Tree.CompositeElement curChild = ((Psi.Impl.Tree.CompositeElement)param);

            if(curChild.parent is Psi.Impl.Tree.AssignmentExpressionStub)
            {
                // The destination must hold the CSHARP_OP1 role, so an expression in the source
                // slot returns null here.
                if(curChild.parent.GetChildRole(curChild) != Psi.Impl.Tree.ChildRole.CSHARP_OP1)
                    return null;
                curChild = curChild.parent;
            }
            else
                return null;

            return ((IAssignmentExpression)(curChild));
        }
        public static IAssignmentExpression GetBySource(IExpression param)
        {
            if(param == null)
                return null;

            Psi.Impl.Tree.CompositeElement curChild = ((Psi.Impl.Tree.CompositeElement)param);

            if(curChild.parent is Psi.Impl.Tree.AssignmentExpressionStub)
            {
                // Mirror of GetByDest that accepts only the CSHARP_OP2 role; since GetChildRole
                // gives a single role, one expression never yields a result from both methods.
                if(curChild.parent.GetChildRole(curChild) != Psi.Impl.Tree.ChildRole.CSHARP_OP2)
                    return null;
                curChild = curChild.parent;
            }
            else
                return null;

            return ((IAssignmentExpression)(curChild));
        }
    }

}
