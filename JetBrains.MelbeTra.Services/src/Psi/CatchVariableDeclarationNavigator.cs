/*
 * Climbs from a reference name to the catch variable declaration that uses it as its type, passing
 * through a DeclaredTypeUsageStub.
 */
namespace JetBrains.MelbeTra.Psi
{
    //-----------------------------------------------------
    // CatchVariableDeclarationNavigator

    public sealed class CatchVariableDeclarationNavigator
    {
        private CatchVariableDeclarationNavigator() { }
      

        public static ICatchVariableDeclaration GetByScalarTypeName(IReferenceName param)
        {
            // A null input gives null without any cast.
            if(param == null)
                return null;

            Psi.Impl.Tree.CompositeElement curChild = ((Psi.Impl.Tree.CompositeElement)param);

            // Both levels check the same CSHARP_TYPE role: first the name inside the declared type
            // usage, then the type usage inside the CatchVariableDeclarationStub.
            if(curChild.parent is Psi.Impl.Tree.DeclaredTypeUsageStub)
            {
                if(curChild.parent.GetChildRole(curChild) != Psi.Impl.Tree.ChildRole.CSHARP_TYPE)
                    return null;
                curChild = curChild.parent;
            }
            else
                return null;

            if(curChild.parent is Psi.Impl.Tree.CatchVariableDeclarationStub)
            {
                if(curChild.parent.GetChildRole(curChild) != Psi.Impl.Tree.ChildRole.CSHARP_TYPE)
                    return null;
                curChild = curChild.parent;
            }
            else
                return null;

            // Any failed check above returns null before this cast is reached.
            return ((ICatchVariableDeclaration)(curChild));
        }
    }

}
