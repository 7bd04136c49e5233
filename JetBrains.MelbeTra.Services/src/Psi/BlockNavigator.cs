/*
 * Finds the block that directly contains a statement by checking the parent's stub type and the
 * statement's role.
 */
namespace JetBrains.MelbeTra.Psi
{
    //-----------------------------------------------------
    // BlockNavigator

    public sealed class BlockNavigator
    {
        private BlockNavigator() { }
      

        public static IBlock GetByStatement(IStatement param)
        {
            if(param == null)
                return null;

            Psi.Impl.Tree.CompositeElement curChild = ((Psi.Impl.Tree.CompositeElement)param);

            // The role is compared with the BlockStub's own STATEMENT value, not with a ChildRole
            // constant.
            if(curChild.parent is Psi.Impl.Tree.BlockStub)
            {
                // A statement is accepted only in the block's STATEMENT role; any other role gives
                // null.
                if(curChild.parent.GetChildRole(curChild) != Psi.Impl.Tree.BlockStub.STATEMENT)
                    return null;
                curChild = curChild.parent;
            }
            else
                return null;

            // The parent is cast to IBlock; execution reaches here only when the parent is a
            // BlockStub.
            return ((IBlock)(curChild));
        }
    }

}
