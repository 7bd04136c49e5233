using System.Collections;
using JetBrains.MelbeTra.Shell;

namespace JetBrains.MelbeTra.Psi.Impl.Tree
{
  /// <summary>
  /// Edits of the children that the node classes find by role.
  /// </summary>
  internal sealed class ChildRoleUtil
  {
    private ChildRoleUtil()
    {
    }

    /// <summary>
    /// Puts param in the given role: it replaces the child in that role, or goes after the last
    /// child whose role comes before it in order (first if there is none); a null param removes
    /// the child. Returns the child now in the role.
    /// </summary>
    public static ITreeNode SetChildByRole(CompositeElement owner, ChildRole role, ITreeNode param, ChildRole[] order)
    {
      using (WriteLockCookie.Create(owner.IsPhysical()))
      {
        TreeElement old = owner.FindChildByRole(role);
        if (old != null)
        {
          if (param == null)
          {
            ModifyUtil.DeleteChild(old);
            return null;
          }
          return ModifyUtil.ReplaceChild(old, param);
        }
        if (param == null)
          return null;
        int index = System.Array.IndexOf(order, role);
        TreeElement anchor = null;
        for (TreeElement child = owner.GetNextFilteredChild(null); child != null; child = owner.GetNextFilteredChild(child))
        {
          int childIndex = System.Array.IndexOf(order, owner.GetChildRole(child));
          if (childIndex >= 0 && childIndex < index)
            anchor = child;
        }
        if (anchor == null)
        {
          TreeElement first = owner.GetNextFilteredChild(null);
          return first == null ? ModifyUtil.AddChild(owner, param) : ModifyUtil.AddChildBefore(first, param);
        }
        return ModifyUtil.AddChildAfter(anchor, param);
      }
    }

    /// <summary>
    /// Adds param before anchor, or, with no anchor, last before the closing token.
    /// </summary>
    public static ITreeNode AddBefore(CompositeElement owner, ITreeNode param, ITreeNode anchor, ChildRole closingRole)
    {
      using (WriteLockCookie.Create(owner.IsPhysical()))
      {
        if (anchor != null)
          return ModifyUtil.AddChildBefore(anchor, param);
        TreeElement closing = closingRole == ChildRole.NONE ? null : owner.FindChildByRole(closingRole);
        return closing != null ? ModifyUtil.AddChildBefore(closing, param) : ModifyUtil.AddChild(owner, param);
      }
    }

    /// <summary>
    /// Adds param after anchor, or, with no anchor, first after the opening token.
    /// </summary>
    public static ITreeNode AddAfter(CompositeElement owner, ITreeNode param, ITreeNode anchor, ChildRole openingRole)
    {
      using (WriteLockCookie.Create(owner.IsPhysical()))
      {
        if (anchor != null)
          return ModifyUtil.AddChildAfter(anchor, param);
        TreeElement opening = openingRole == ChildRole.NONE ? null : owner.FindChildByRole(openingRole);
        if (opening != null)
          return ModifyUtil.AddChildAfter(opening, param);
        TreeElement first = owner.GetNextFilteredChild(null);
        return first == null ? ModifyUtil.AddChild(owner, param) : ModifyUtil.AddChildBefore(first, param);
      }
    }

    /// <summary>
    /// Adds param to a separated list before anchor ("param, anchor"), or, with no anchor, after
    /// the last item ("last, param"); an empty list takes it alone, before its closing token.
    /// </summary>
    public static ITreeNode AddItemBefore(CompositeElement owner, ITreeNode param, ITreeNode anchor, ChildRole itemRole, short separator, ChildRole closingRole)
    {
      using (WriteLockCookie.Create(owner.IsPhysical()))
      {
        if (anchor != null)
          return ModifyUtil.AddChildBefore(ModifyUtil.AddChildBefore(anchor, TreeElementFactory.CreateLeafElement(separator)), param);
        ArrayList items = owner.FindChildrenByRole(itemRole);
        if (items.Count == 0)
          return AddBefore(owner, param, null, closingRole);
        return ModifyUtil.AddChildAfter(ModifyUtil.AddChildAfter((ITreeNode) items[items.Count - 1], TreeElementFactory.CreateLeafElement(separator)), param);
      }
    }

    /// <summary>
    /// Adds param to a separated list after anchor ("anchor, param"), or, with no anchor, before
    /// the first item ("param, first"); an empty list takes it alone, before its closing token.
    /// </summary>
    public static ITreeNode AddItemAfter(CompositeElement owner, ITreeNode param, ITreeNode anchor, ChildRole itemRole, short separator, ChildRole closingRole)
    {
      using (WriteLockCookie.Create(owner.IsPhysical()))
      {
        if (anchor != null)
          return ModifyUtil.AddChildAfter(ModifyUtil.AddChildAfter(anchor, TreeElementFactory.CreateLeafElement(separator)), param);
        ArrayList items = owner.FindChildrenByRole(itemRole);
        if (items.Count == 0)
          return AddBefore(owner, param, null, closingRole);
        return ModifyUtil.AddChildBefore(ModifyUtil.AddChildBefore((ITreeNode) items[0], TreeElementFactory.CreateLeafElement(separator)), param);
      }
    }

    /// <summary>
    /// Removes an item of a separated list with the separator before it, or after it when it is
    /// first, so that no stray separator remains.
    /// </summary>
    public static void RemoveItem(CompositeElement owner, ITreeNode item, short separator)
    {
      using (WriteLockCookie.Create(owner.IsPhysical()))
      {
        ITreeNode node = item.PrevSibling;
        while (node != null && (node is IWhitespaceNode || node is ICommentNode))
          node = node.PrevSibling;
        if (node != null && ((TreeElement) node).type == separator)
        {
          ModifyUtil.DeleteChildRange(new TreeRange(node, item));
          return;
        }
        node = item.NextSibling;
        while (node != null && (node is IWhitespaceNode || node is ICommentNode))
          node = node.NextSibling;
        if (node != null && ((TreeElement) node).type == separator)
          ModifyUtil.DeleteChildRange(new TreeRange(item, node));
        else
          ModifyUtil.DeleteChild(item);
      }
    }

    public static void Remove(ITreeNode node)
    {
      using (WriteLockCookie.Create(node.ToElement().IsPhysical()))
        ModifyUtil.DeleteChild(node);
    }
  }
}
