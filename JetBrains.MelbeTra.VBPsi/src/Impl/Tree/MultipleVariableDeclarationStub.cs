/*
 * Builds the syntax-tree node for a Visual Basic declaration made of optional attributes and
 * modifiers followed by comma-separated variable declaration lists. GetChildRole assigns role
 * numbers by element or token type, and the getters collect children by role. VariableDeclarations
 * flattens the items inside every declaration list into one array. SetAttributeList and
 * SetModifierList replace, delete or insert the two leading children under a write-lock cookie,
 * placing the modifier list after an attribute list when one comes first.
 */
using System.Collections;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
  internal class MultipleVariableDeclarationStub : VBCompositeElement, IMultipleVariableDeclarationNode
  {
    public virtual IVariableDeclarationListNode AddDeclarationListAfter(IVariableDeclarationListNode param, IVariableDeclarationListNode anchor) {
      throw new System.NotImplementedException("AddDeclarationListAfter");
    }

    public virtual IVariableDeclarationListNode AddDeclarationListBefore(IVariableDeclarationListNode param, IVariableDeclarationListNode anchor) {
      throw new System.NotImplementedException("AddDeclarationListBefore");
    }

    public virtual void RemoveDeclarationList(IVariableDeclarationListNode param) {
      throw new System.NotImplementedException("RemoveDeclarationList");
    }


    /// <summary>
    /// Role numbers handed to FindChildByRole and FindChildrenByRole. Any child type not tested in
    /// GetChildRole gets role 0.
    /// </summary>
    public const short VB_ATTRIBUTE_LIST = 31;
    public const short MODIFIERS_LIST = 102;
    public const short DECLARATION_LIST = 103;
    public const short VB_COMMA = 5;
    internal MultipleVariableDeclarationStub() : base(ElementType.MULTIPLE_VARIABLE_DECLARATION) { }

    public override void Accept(TreeNodeVisitor visitor) { visitor.VisitMultipleVariableDeclarationNode(this); }
    public override short GetChildRole(TreeElement child)
    {
      if (child.type == TokenType.COMMA)
        return VB_COMMA;
      if (child.type == ElementType.ATTRIBUTE_LIST)
        return VB_ATTRIBUTE_LIST;
      if (child.type == ElementType.VARIABLE_DECLARATION_LIST)
        return DECLARATION_LIST;
      if (child.type == ElementType.MODIFIER_LIST)
        return MODIFIERS_LIST;
      return 0;
    }

    // children
    public IAttributeListNode AttributeList { get { return (IAttributeListNode) FindChildByRole(VB_ATTRIBUTE_LIST); } }
    public ITokenNode[] Comma { get { return (ITokenNode[]) FindChildrenByRole(VB_COMMA, EmptyArrays.EMPTY_ITokenNode); } }
    public IVariableDeclarationListNode[] DeclarationLists { get { return (IVariableDeclarationListNode[]) FindChildrenByRole(DECLARATION_LIST, EmptyArrays.EMPTY_IVariableDeclarationListNode); } }
    public IModifierListNode ModifierList { get { return (IModifierListNode) FindChildByRole(MODIFIERS_LIST); } }
    /// <summary>
    /// Walks each DECLARATION_LIST child and collects that child's own children under role 101, in
    /// the order the enumerators yield them. With no declaration lists the result is an empty
    /// array. Each list child must be a CompositeElement for the cast, and ArrayList.ToArray throws
    /// InvalidCastException if any collected element is not an IVariableDeclarationNode.
    /// </summary>
    public IVariableDeclarationNode[] VariableDeclarations
    {
      get
      {
        IEnumerator iter = FindChildrenByRole(DECLARATION_LIST, EmptyArrays.EMPTY_IVBTreeNode).GetEnumerator();
        ArrayList list = new ArrayList();
        while (iter.MoveNext())
        {
          CompositeElement var = (CompositeElement) iter.Current;
          IEnumerator iter2 = var.FindChildrenByRole(101, EmptyArrays.EMPTY_IVBTreeNode).GetEnumerator();
          while (iter2.MoveNext())
          {
            TreeElement var2 = (TreeElement) iter2.Current;
            list.Add(var2);
          }
        }
        return (IVariableDeclarationNode[]) list.ToArray(typeof(IVariableDeclarationNode));
      }
    }

    /// <summary>
    /// Treats the attribute list as the first filtered child. If the node has no children, param is
    /// added with a null anchor. If the first child is an attribute list, param replaces it, or the
    /// list is deleted when param is null. If anything else comes first, param is inserted before
    /// it. Returns what ModificationUtil hands back, or null after a delete or a no-op.
    /// </summary>
    public virtual IAttributeListNode SetAttributeList(IAttributeListNode param)
    {
      TreeElement anchor, first, oldChild;
      using (WriteLockCookie.Create(IsPhysical()))
      {
        anchor = null;
        first = GetNextFilteredChild(anchor);
        oldChild = null;
        first = GetNextFilteredChild(anchor);
        if (first == null)
        {
          if (param == null)
            return null;
          else
            oldChild = anchor = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, param);
        }
        else
        {
          if (first.type == ElementType.ATTRIBUTE_LIST)
          {
            if (param != null)
              oldChild = anchor = (TreeElement) ModificationUtil.ReplaceChild(first, param);
            else
            {
              anchor = GetNextFilteredChild(first);
              ModificationUtil.DeleteChild(first);
            }
          }
          else
          {
            if (param == null)
              return null;
            else
            {
              oldChild = (TreeElement) ModificationUtil.AddChildBefore(first, param);
              anchor = first;
            }
          }
        }
      }
      return (IAttributeListNode) oldChild;
    }

    public virtual IModifierListNode SetModifierList(IModifierListNode param)
    {
      TreeElement anchor, first, oldChild;
      using (WriteLockCookie.Create(IsPhysical()))
      {
        anchor = null;
        first = GetNextFilteredChild(anchor);
        oldChild = null;
        first = GetNextFilteredChild(anchor);
        // A leading attribute list becomes the anchor, so the modifier list is looked for after
        // it. Example: children [attributes, modifiers, declarations] with a new list M give
        // anchor = attribute list and next child = modifier list, and M replaces it. With only
        // [declarations], anchor stays null and M is inserted before the declaration list.
        if (first != null && first.type == ElementType.ATTRIBUTE_LIST)
        {
          first = GetNextFilteredChild(anchor);
          if (first == null)
            return (IModifierListNode) oldChild;
          if (first.type == ElementType.ATTRIBUTE_LIST)
            anchor = first;
          else
            return (IModifierListNode) oldChild;
        }

        first = GetNextFilteredChild(anchor);
        if (first == null)
        {
          if (param == null)
            return null;
          else
            oldChild = anchor = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, param);
        }
        else
        {
          // A null param deletes an existing modifier list and returns null. When the next child
          // is something else, a null param changes nothing.
          if (first.type == ElementType.MODIFIER_LIST)
          {
            if (param != null)
              oldChild = anchor = (TreeElement) ModificationUtil.ReplaceChild(first, param);
            else
            {
              anchor = GetNextFilteredChild(first);
              ModificationUtil.DeleteChild(first);
            }
          }
          else
          {
            if (param == null)
              return null;
            else
            {
              oldChild = (TreeElement) ModificationUtil.AddChildBefore(first, param);
              anchor = first;
            }
          }
        }
      }
      return (IModifierListNode) oldChild;
    }

    /// <summary>
    /// Returns the interface name, not the source text.
    /// </summary>
    public override string ToString() { return "IMultipleVariableDeclaration"; }
  }
}
