/*
 * Models a C# event declaration that declares several events at once as a composite syntax-tree
 * node. Its children are an optional attribute list, an optional modifier list, the event keyword,
 * a declared type, EVENT_DECLARATION declarators separated by commas, and a semicolon.
 * GetChildRole tags each child with a role by its type code, and the getters read children back by
 * those roles, so the two must change together. The Set methods rewrite one slot under a write
 * lock, finding the slot by walking the order attributes, modifiers, keyword, type. Declarators
 * are added and removed through ChildRoleUtil, with the comma token as separator.
 */
using JetBrains.MelbeTra.Lexing;
using System;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Impl;
using JetBrains.MelbeTra.Shell;

using NodeTypeEnum = JetBrains.MelbeTra.Psi.Impl.Tree.ElementType;
using TokenTypeEnum = JetBrains.MelbeTra.Lexing.CSharpTokenType;
namespace JetBrains.MelbeTra.Psi.Impl.Tree
{
  /// <summary>
  /// Also implements IModifiersListOwnerNode, through the ModifiersList getter and
  /// SetModifiersList.
  /// </summary>
  internal abstract class MultipleEventDeclarationStub : CompositeElement, IMultipleEventDeclarationNode, IModifiersListOwnerNode
  {
    public const ChildRole CSHARP_ATTRIBUTES = ChildRole.CSHARP_ATTRIBUTES;

    /// <summary>
    /// A role cast from a bare number means something only inside this class's GetChildRole: here
    /// 36 tags the modifier list, while the local variable stub below uses 36 for its declarators.
    /// </summary>
    public const ChildRole MODIFIERS = (ChildRole) 36;

    public const ChildRole KEYWORD = (ChildRole) 37;

    public const ChildRole CSHARP_TYPE = ChildRole.CSHARP_TYPE;

    /// <summary>
    /// Role given to every EVENT_DECLARATION child; Declarators and both add methods pass it, so
    /// new items are tagged the same way as parsed ones.
    /// </summary>
    public const ChildRole DECLARATOR = (ChildRole) 39;

    public const ChildRole CSHARP_COMMA = ChildRole.CSHARP_COMMA;

    public const ChildRole CSHARP_SEMICOLON = ChildRole.CSHARP_SEMICOLON;

    /// <summary>
    /// Fixes the node's element type code in the base as MULTIPLE_EVENT_DECLARATION.
    /// </summary>
    public MultipleEventDeclarationStub() : base((short) ElementType.MULTIPLE_EVENT_DECLARATION)
    {
    }

    /// <summary>
    /// Double dispatch: passes this node to the visitor through its event-declaration-specific
    /// visit method.
    /// </summary>
    public override void Accept(TreeNodeVisitor visitor)
    {
      visitor.VisitMultipleEventDeclarationNode(this);
    }

    /// <summary>
    /// The role comes from the child's type code alone, and position is not checked. The type child
    /// here is DECLARED_TYPE_USAGE, whereas the field stub tags TYPE_USAGE. Any type not listed
    /// gets ChildRole.NONE and cannot be reached through the role getters.
    /// </summary>
    public override ChildRole GetChildRole(TreeElement child)
    {
      switch (child.type)
      {
        case (short) TokenTypeEnum.EVENT_KEYWORD:
          return KEYWORD;

        case (short) ElementType.MODIFIERS_LIST:
          return MODIFIERS;

        case (short) TokenTypeEnum.SEMICOLON:
          return ChildRole.CSHARP_SEMICOLON;

        case (short) TokenTypeEnum.COMMA:
          return ChildRole.CSHARP_COMMA;

        case (short) ElementType.DECLARED_TYPE_USAGE:
          return ChildRole.CSHARP_TYPE;

        case (short) ElementType.EVENT_DECLARATION:
          return DECLARATOR;

        case (short) ElementType.ATTRIBUTE_SECTION_LIST:
          return ChildRole.CSHARP_ATTRIBUTES;

        default:
          return ChildRole.NONE;
      }
    }

    /// <summary>
    /// Each single-child getter casts whatever FindChildByRole returns for its role; each cast
    /// holds only while GetChildRole maps exactly one child type to that role.
    /// </summary>
    public IAttributeSectionListNode Attributes
    {
      get { return (IAttributeSectionListNode) FindChildByRole(ChildRole.CSHARP_ATTRIBUTES); }
    }

    public ITokenNode[] Commas
    {
      // Collects every comma token, passing the shared empty ITokenNode array as the fallback.
      get { return (ITokenNode[]) FindChildrenByRole(ChildRole.CSHARP_COMMA, EmptyArrays.EMPTY_ITokenNode); }
    }

    public IMultipleDeclarationMemberNode[] Declarators
    {
      get
      {
        return (IMultipleDeclarationMemberNode[]) FindChildrenByRole(DECLARATOR,
          EmptyArrays.EMPTY_IMultipleDeclarationMemberNode);
      }
    }

    public IDeclaredTypeUsageNode DeclaredTypeUsage
    {
      get { return (IDeclaredTypeUsageNode) FindChildByRole(ChildRole.CSHARP_TYPE); }
    }

    public ITokenNode EventKeyword
    {
      get { return (ITokenNode) FindChildByRole(KEYWORD); }
    }

    public IModifiersListNode ModifiersList
    {
      get { return (IModifiersListNode) FindChildByRole(MODIFIERS); }
    }

    public ITokenNode Semicolon
    {
      get { return (ITokenNode) FindChildByRole(ChildRole.CSHARP_SEMICOLON); }
    }

    /// <summary>
    /// Attributes occupy the first slot. With no children, param is appended. If the first child is
    /// an attribute list, it is replaced, or deleted when param is null, and then null is returned.
    /// Otherwise param is inserted before the first child: on 'public event EventHandler A, B;'
    /// that child is the modifier list, so the attributes go in front of it and the inserted node
    /// is returned.
    /// </summary>
    public virtual IAttributeSectionListNode SetAttributes(IAttributeSectionListNode param)
    {
      TreeElement anchor;
      TreeElement firstChild;
      IAttributeSectionListNode result;
      // Disposed in finally, so the lock taken according to IsPhysical() is released even if a
      // tree edit throws.
      WriteLockCookie cookie = WriteLockCookie.Create(IsPhysical());
      try
      {
        anchor = null;
        TreeElement newFirstChild = null;
        // A null anchor makes the walk start at the first child.
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild == null)
          newFirstChild = anchor = (TreeElement) ModifyUtil.AddChildAfter(this, anchor, param);
        else if (firstChild.type == (short) ElementType.ATTRIBUTE_SECTION_LIST)
        {
          if (param != null)
            newFirstChild = anchor = (TreeElement) ModifyUtil.ReplaceChild(firstChild, param);
          else
          {
            anchor = GetNextFilteredChild(firstChild);
            ModifyUtil.DeleteChild(firstChild);
          }
        }
        else
        {
          newFirstChild = (TreeElement) ModifyUtil.AddChildBefore(firstChild, param);
          anchor = firstChild;
        }
        result = (IAttributeSectionListNode) newFirstChild;
      }
      finally
      {
        cookie.Dispose();
      }
      return result;
    }

    /// <summary>
    /// Skips an optional attribute list and an optional modifier list, then requires the event
    /// keyword; without the keyword it returns null and changes nothing. After the keyword, an
    /// existing DECLARED_TYPE_USAGE is replaced, or deleted with null returned, and a missing one
    /// is inserted before the next child or appended. Example: '[Obsolete] public event
    /// EventHandler A;' skips both lists, matches 'event', and replaces EventHandler with param.
    /// </summary>
    public virtual IDeclaredTypeUsageNode SetDeclaredTypeUsage(IDeclaredTypeUsageNode param)
    {
      TreeElement anchor;
      TreeElement firstChild;
      IDeclaredTypeUsageNode result;
      // The finally below also runs for each early return, so no path leaves the lock held.
      WriteLockCookie cookie = WriteLockCookie.Create(IsPhysical());
      try
      {
        anchor = null;
        TreeElement newFirstChild = null;
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild != null && firstChild.type == (short) ElementType.ATTRIBUTE_SECTION_LIST)
        {
          // Reading again from the still-null anchor yields the same attribute list, so the anchor
          // moves onto it.
          firstChild = GetNextFilteredChild(anchor);
          if (firstChild == null) return (IDeclaredTypeUsageNode) newFirstChild;
          if (firstChild.type == (short) ElementType.ATTRIBUTE_SECTION_LIST)
            anchor = firstChild;
          else return (IDeclaredTypeUsageNode) newFirstChild;
        }
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild != null && firstChild.type == (short) ElementType.MODIFIERS_LIST)
        {
          firstChild = GetNextFilteredChild(anchor);
          if (firstChild == null) return (IDeclaredTypeUsageNode) newFirstChild;
          if (firstChild.type == (short) ElementType.MODIFIERS_LIST)
            anchor = firstChild;
          else return (IDeclaredTypeUsageNode) newFirstChild;
        }
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild == null) return (IDeclaredTypeUsageNode) newFirstChild;
        // The keyword is mandatory because the type slot is defined as the child right after it.
        if (firstChild.type == (short) TokenTypeEnum.EVENT_KEYWORD) anchor = firstChild;
        else return (IDeclaredTypeUsageNode) newFirstChild;
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild == null)
          newFirstChild = anchor = (TreeElement) ModifyUtil.AddChildAfter(this, anchor, param);
        else if (firstChild.type == (short) ElementType.DECLARED_TYPE_USAGE)
        {
          if (param != null)
            newFirstChild = anchor = (TreeElement) ModifyUtil.ReplaceChild(firstChild, param);
          else
          {
            // The deleting branch leaves newFirstChild null, so the caller gets null back.
            anchor = GetNextFilteredChild(firstChild);
            ModifyUtil.DeleteChild(firstChild);
          }
        }
        else
        {
          // When the child after the keyword is not a type, such as the EVENT_DECLARATION in
          // 'event A;', the type is missing and param goes in front of that child.
          newFirstChild = (TreeElement) ModifyUtil.AddChildBefore(firstChild, param);
          anchor = firstChild;
        }
        result = (IDeclaredTypeUsageNode) newFirstChild;
      }
      finally
      {
        cookie.Dispose();
      }
      return result;
    }

    /// <summary>
    /// Edits the slot after one optional attribute list. Example: on '[A] event EventHandler E;'
    /// the child after the attributes is the event keyword, so the new modifier list is inserted
    /// before it and returned.
    /// </summary>
    public virtual IModifiersListNode SetModifiersList(IModifiersListNode param)
    {
      TreeElement anchor;
      TreeElement firstChild;
      IModifiersListNode result;
      WriteLockCookie cookie = WriteLockCookie.Create(IsPhysical());
      try
      {
        anchor = null;
        TreeElement newFirstChild = null;
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild != null && firstChild.type == (short) ElementType.ATTRIBUTE_SECTION_LIST)
        {
          firstChild = GetNextFilteredChild(anchor);
          if (firstChild == null) return (IModifiersListNode) newFirstChild;
          if (firstChild.type == (short) ElementType.ATTRIBUTE_SECTION_LIST)
            anchor = firstChild;
          else return (IModifiersListNode) newFirstChild;
        }
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild == null)
          newFirstChild = anchor = (TreeElement) ModifyUtil.AddChildAfter(this, anchor, param);
        else if (firstChild.type == (short) ElementType.MODIFIERS_LIST)
        {
          if (param != null)
            newFirstChild = anchor = (TreeElement) ModifyUtil.ReplaceChild(firstChild, param);
          else
          {
            anchor = GetNextFilteredChild(firstChild);
            ModifyUtil.DeleteChild(firstChild);
          }
        }
        else
        {
          newFirstChild = (TreeElement) ModifyUtil.AddChildBefore(firstChild, param);
          anchor = firstChild;
        }
        result = (IModifiersListNode) newFirstChild;
      }
      finally
      {
        cookie.Dispose();
      }
      return result;
    }

    /// <summary>
    /// Returns a fixed label, whatever the node contains.
    /// </summary>
    public override System.String ToString()
    {
      return "IMultipleEventDeclaration";
    }

    /// <summary>
    /// Delegates to ChildRoleUtil with the DECLARATOR role and the comma token type, which matches
    /// the comma children this node tags as CSHARP_COMMA; anchor is the existing declarator that
    /// param is placed next to.
    /// </summary>
    public IMultipleDeclarationMemberNode AddDeclaratorBefore(IMultipleDeclarationMemberNode param, IMultipleDeclarationMemberNode anchor)
    {
      return (IMultipleDeclarationMemberNode) ChildRoleUtil.AddItemBefore(this, param, anchor, DECLARATOR, CSharpTokenType.COMMA, ChildRole.NONE);
    }

    public IMultipleDeclarationMemberNode AddDeclaratorAfter(IMultipleDeclarationMemberNode param, IMultipleDeclarationMemberNode anchor)
    {
      return (IMultipleDeclarationMemberNode) ChildRoleUtil.AddItemAfter(this, param, anchor, DECLARATOR, CSharpTokenType.COMMA, ChildRole.NONE);
    }

    public void RemoveDeclarator(IMultipleDeclarationMemberNode param)
    {
      // Only the comma token type is passed here; no role is given.
      ChildRoleUtil.RemoveItem(this, param, CSharpTokenType.COMMA);
    }
  }
}
