/*
 * Returns the checked statement whose body is the given block. It returns null when the block's
 * parent is another kind of node or holds the block in a role other than CSHARP_BODY.
 */
namespace JetBrains.MelbeTra.Psi
{
    //-----------------------------------------------------
    // CheckedStatementNavigator

    public sealed class CheckedStatementNavigator
    {
        private CheckedStatementNavigator() { }
      

        public static ICheckedStatement GetByBody(IBlock param)
        {
            if(param == null)
                return null;

            Psi.Impl.Tree.CompositeElement curChild = ((Psi.Impl.Tree.CompositeElement)param);

            if(curChild.parent is Psi.Impl.Tree.CheckedStatementStub)
            {
                if(curChild.parent.GetChildRole(curChild) != Psi.Impl.Tree.ChildRole.CSHARP_BODY)
                    return null;
                curChild = curChild.parent;
            }
            else
                return null;

            // Only one parent step is taken, so a block nested deeper inside the statement's body
            // is not matched.
            return ((ICheckedStatement)(curChild));
        }
    }

}
