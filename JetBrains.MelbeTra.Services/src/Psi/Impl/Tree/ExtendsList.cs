/*
 * Edits an interface list by passing the type role, the comma role and the comma token to shared
 * list helpers, which place the separators.
 */
using JetBrains.MelbeTra.Lexing;

using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Shell;
namespace JetBrains.MelbeTra.Psi.Impl.Tree
{
  /// <summary>
  /// The interface list is stored under the parent node's base-list role, so edits go through the
  /// parent.
  /// </summary>
  internal class ExtendsList : ExtendsListStub
  {
    public override IDeclaredTypeUsageNode AddExtendedInterfaceBefore(IDeclaredTypeUsageNode param, IDeclaredTypeUsageNode anchor)
    {
      // A null anchor is passed on as null. Each node is converted to its element form for the
      // helper, and the result is converted back to a tree node.
      return (IDeclaredTypeUsageNode) SharedImplUtil.AddListItemBefore(Parent.ToElement(), ChildRole.CSHARP_BASE, ChildRole.CSHARP_TYPE, ChildRole.CSHARP_COMMA, CSharpTokenType.COMMA,
                                                                       param.ToElement(), anchor == null ? null : anchor.ToElement()).ToTreeNode();
    }

    public override IDeclaredTypeUsageNode AddExtendedInterfaceAfter(IDeclaredTypeUsageNode param, IDeclaredTypeUsageNode anchor)
    {
      return (IDeclaredTypeUsageNode) SharedImplUtil.AddListItemAfter(Parent.ToElement(), ChildRole.CSHARP_BASE, ChildRole.CSHARP_TYPE, ChildRole.CSHARP_COMMA, CSharpTokenType.COMMA,
                                                                      param.ToElement(), anchor == null ? null : anchor.ToElement()).ToTreeNode();
    }

    public override void RemoveExtendedInterface(IDeclaredTypeUsageNode param)
    {
      SharedImplUtil.RemoveListItem(Parent.ToElement(), ChildRole.CSHARP_BASE, ChildRole.CSHARP_TYPE, ChildRole.CSHARP_COMMA, param.ToElement());
      // Removing the last type also deletes the now empty list node.
      if (FindChildByRole(ChildRole.CSHARP_TYPE) == null)
      {
        // The write lock cookie is created from whether the node is physical, and then the list
        // node itself is deleted.
        using (WriteLockCookie.Create(IsPhysical()))
        {
          ModifyUtil.DeleteChild(this);
        }
      }
    }
  }
}
