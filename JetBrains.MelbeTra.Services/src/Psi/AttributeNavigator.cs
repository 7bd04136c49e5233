/*
 * Maps an argument, an argument's inner expression, or a reference name to the attribute node that
 * owns it. It climbs one or two parents and checks each parent's stub type and the role that
 * parent gives the child. Any mismatch along the way ends the walk with null, and a null input
 * returns null at once.
 */
namespace JetBrains.MelbeTra.Psi
{
    //-----------------------------------------------------
    // AttributeNavigator

    public sealed class AttributeNavigator
    {
        private AttributeNavigator() { }
      

        public static IAttribute GetByArgument(IArgument param)
        {
            if(param == null)
                return null;

            // The explicit cast throws InvalidCastException if the argument object is not a
            // CompositeElement; only the null case is handled without an exception.
            Psi.Impl.Tree.CompositeElement curChild = ((Psi.Impl.Tree.CompositeElement)param);

            if(curChild.parent is Psi.Impl.Tree.AttributeStub)
            {
                if(curChild.parent.GetChildRole(curChild) != Psi.Impl.Tree.ChildRole.CSHARP_ARGUMENT)
                    return null;
                curChild = curChild.parent;
            }
            else
                return null;

            return ((IAttribute)(curChild));
        }
        public static IAttribute GetByConstructorArgumentExpression(IExpression param)
        {
            if(param == null)
                return null;

            Psi.Impl.Tree.CompositeElement curChild = ((Psi.Impl.Tree.CompositeElement)param);

            // In the first step the expression must be the CSHARP_OPERAND child of an
            // ArgumentStub; the second step then repeats GetByArgument's check on that argument
            // node.
            if(curChild.parent is Psi.Impl.Tree.ArgumentStub)
            {
                if(curChild.parent.GetChildRole(curChild) != Psi.Impl.Tree.ChildRole.CSHARP_OPERAND)
                    return null;
                curChild = curChild.parent;
            }
            else
                return null;

            if(curChild.parent is Psi.Impl.Tree.AttributeStub)
            {
                if(curChild.parent.GetChildRole(curChild) != Psi.Impl.Tree.ChildRole.CSHARP_ARGUMENT)
                    return null;
                curChild = curChild.parent;
            }
            else
                return null;

            return ((IAttribute)(curChild));
        }
        public static IAttribute GetByName(IReferenceName param)
        {
            if(param == null)
                return null;

            Psi.Impl.Tree.CompositeElement curChild = ((Psi.Impl.Tree.CompositeElement)param);

            if(curChild.parent is Psi.Impl.Tree.AttributeStub)
            {
                // The attribute's name is expected in the CSHARP_REFERENCE role.
                if(curChild.parent.GetChildRole(curChild) != Psi.Impl.Tree.ChildRole.CSHARP_REFERENCE)
                    return null;
                curChild = curChild.parent;
            }
            else
                return null;

            return ((IAttribute)(curChild));
        }
    }

}
