/*
 * Climbs from an attribute to the attribute section that contains it, going through the attribute
 * list node in between.
 */
namespace JetBrains.MelbeTra.Psi
{
    //-----------------------------------------------------
    // AttributeSectionNavigator

    public sealed class AttributeSectionNavigator
    {
        private AttributeSectionNavigator() { }
      

        public static IAttributeSection GetByAttribute(IAttribute param)
        {
            if(param == null)
                return null;

            Psi.Impl.Tree.CompositeElement curChild = ((Psi.Impl.Tree.CompositeElement)param);

            // The attribute must be a CSHARP_OPERAND child of an AttributeListStub, and that list
            // must be the CSHARP_GT child of an AttributeSectionStub. The roles are compared
            // exactly as written, and a mismatch at either level returns null.
            if(curChild.parent is Psi.Impl.Tree.AttributeListStub)
            {
                if(curChild.parent.GetChildRole(curChild) != Psi.Impl.Tree.ChildRole.CSHARP_OPERAND)
                    return null;
                curChild = curChild.parent;
            }
            else
                return null;

            if(curChild.parent is Psi.Impl.Tree.AttributeSectionStub)
            {
                if(curChild.parent.GetChildRole(curChild) != Psi.Impl.Tree.ChildRole.CSHARP_GT)
                    return null;
                curChild = curChild.parent;
            }
            else
                return null;

            return ((IAttributeSection)(curChild));
        }
    }

}
