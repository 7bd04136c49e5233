/*
 * Models a field declaration that lists several fields under one type as a composite node. Its
 * children are optional attribute and modifier lists, a TYPE_USAGE, FIELD_DECLARATION declarators
 * separated by commas, and a semicolon. Unlike the event form there is no keyword child, so the
 * type slot follows the modifiers directly. GetChildRole assigns roles by child type code, the
 * getters read children back by role, and the Set methods rewrite one slot at a time under a write
 * lock by walking the order attributes, modifiers, type. Declarators go in and out through
 * ChildRoleUtil, which is given the comma token type.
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
  /// ModifiersList and SetModifiersList provide the IModifiersListOwnerNode side.
  /// </summary>
  internal abstract class MultipleFieldDeclarationStub : CompositeElement, IMultipleFieldDeclarationNode, IModifiersListOwnerNode
  {
    public const ChildRole CSHARP_ATTRIBUTES = ChildRole.CSHARP_ATTRIBUTES;

    /// <summary>
    /// The same value 36 as in the event stub, with the same use here; its meaning comes only from
    /// this class's GetChildRole.
    /// </summary>
    public const ChildRole MODIFIERS = (ChildRole) 36;

    public const ChildRole CSHARP_TYPE = ChildRole.CSHARP_TYPE;

    /// <summary>
    /// The declarator role is 38 here, 39 in the event stub and 37 in the local constant stub, so
    /// these values must not be compared across node kinds.
    /// </summary>
    public const ChildRole DECLARATOR = (ChildRole) 38;

    public const ChildRole CSHARP_COMMA = ChildRole.CSHARP_COMMA;

    public const ChildRole CSHARP_SEMICOLON = ChildRole.CSHARP_SEMICOLON;

    /// <summary>
    /// Fixes the element type code as MULTIPLE_FIELD_DECLARATION.
    /// </summary>
    public MultipleFieldDeclarationStub() : base((short) ElementType.MULTIPLE_FIELD_DECLARATION)
    {
    }

    public override void Accept(TreeNodeVisitor visitor)
    {
      visitor.VisitMultipleFieldDeclarationNode(this);
    }

    /// <summary>
    /// Child types that are not listed get ChildRole.NONE. Because the type child is TYPE_USAGE
    /// here, a DECLARED_TYPE_USAGE child would get no role in a field declaration.
    /// </summary>
    public override ChildRole GetChildRole(TreeElement child)
    {
      switch (child.type)
      {
        case (short) ElementType.MODIFIERS_LIST:
          return MODIFIERS;

        case (short) TokenTypeEnum.SEMICOLON:
          return ChildRole.CSHARP_SEMICOLON;

        case (short) TokenTypeEnum.COMMA:
          return ChildRole.CSHARP_COMMA;

        case (short) ElementType.FIELD_DECLARATION:
          return DECLARATOR;

        case (short) ElementType.TYPE_USAGE:
          return ChildRole.CSHARP_TYPE;

        case (short) ElementType.ATTRIBUTE_SECTION_LIST:
          return ChildRole.CSHARP_ATTRIBUTES;

        default:
          return ChildRole.NONE;
      }
    }

    public IAttributeSectionListNode Attributes
    {
      get { return (IAttributeSectionListNode) FindChildByRole(ChildRole.CSHARP_ATTRIBUTES); }
    }

    /// <summary>
    /// Despite its singular name, it returns all comma tokens, with an empty array passed as the
    /// fallback.
    /// </summary>
    public ITokenNode[] Comma
    {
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

    public IModifiersListNode ModifiersList
    {
      get { return (IModifiersListNode) FindChildByRole(MODIFIERS); }
    }

    public ITokenNode Semicolon
    {
      get { return (ITokenNode) FindChildByRole(ChildRole.CSHARP_SEMICOLON); }
    }

    public ITypeUsageNode TypeUsage
    {
      get { return (ITypeUsageNode) FindChildByRole(ChildRole.CSHARP_TYPE); }
    }

    /// <summary>
    /// With no children, param is appended. An attribute list in first place is replaced, or
    /// removed when param is null, and then null is returned. Any other first child gets param
    /// inserted before it, for example before 'private' in 'private int a, b;'.
    /// </summary>
    public virtual IAttributeSectionListNode SetAttributes(IAttributeSectionListNode param)
    {
      TreeElement anchor;
      TreeElement firstChild;
      IAttributeSectionListNode result;
      // The lock is chosen by IsPhysical() and disposed in finally.
      WriteLockCookie cookie = WriteLockCookie.Create(IsPhysical());
      try
      {
        anchor = null;
        TreeElement newFirstChild = null;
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
    /// Steps past one leading attribute list, then edits the next slot. Example: in
    /// '[NonSerialized] int a;' the next child is TYPE_USAGE, not a modifier list, so the new list
    /// is inserted before the type and returned.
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
          // With the anchor still null, this reads the same attribute list again, so the anchor
          // lands on it.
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
    /// Skips an optional attribute list and an optional modifier list, then handles the type slot.
    /// No keyword is needed, so in a field with neither list the type is the first child. Example:
    /// 'static int a, b;' skips 'static', finds TYPE_USAGE 'int' and replaces it; passing null
    /// deletes it and returns null.
    /// </summary>
    public virtual ITypeUsageNode SetTypeUsage(ITypeUsageNode param)
    {
      TreeElement anchor;
      TreeElement firstChild;
      ITypeUsageNode result;
      WriteLockCookie cookie = WriteLockCookie.Create(IsPhysical());
      try
      {
        anchor = null;
        TreeElement newFirstChild = null;
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild != null && firstChild.type == (short) ElementType.ATTRIBUTE_SECTION_LIST)
        {
          firstChild = GetNextFilteredChild(anchor);
          if (firstChild == null) return (ITypeUsageNode) newFirstChild;
          if (firstChild.type == (short) ElementType.ATTRIBUTE_SECTION_LIST)
            anchor = firstChild;
          else return (ITypeUsageNode) newFirstChild;
        }
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild != null && firstChild.type == (short) ElementType.MODIFIERS_LIST)
        {
          firstChild = GetNextFilteredChild(anchor);
          if (firstChild == null) return (ITypeUsageNode) newFirstChild;
          if (firstChild.type == (short) ElementType.MODIFIERS_LIST)
            anchor = firstChild;
          else return (ITypeUsageNode) newFirstChild;
        }
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild == null)
          newFirstChild = anchor = (TreeElement) ModifyUtil.AddChildAfter(this, anchor, param);
        else if (firstChild.type == (short) ElementType.TYPE_USAGE)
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
          // If the child after the skipped lists is a declarator, the type is missing and param is
          // inserted in front of it.
          newFirstChild = (TreeElement) ModifyUtil.AddChildBefore(firstChild, param);
          anchor = firstChild;
        }
        result = (ITypeUsageNode) newFirstChild;
      }
      finally
      {
        cookie.Dispose();
      }
      return result;
    }

    /// <summary>
    /// Returns a fixed label, independent of content.
    /// </summary>
    public override System.String ToString()
    {
      return "IMultipleFieldDeclaration";
    }

    /// <summary>
    /// Both add methods use this class's DECLARATOR role and the comma token type, so the
    /// declarator list stays comma-separated like the parsed one.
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
      // Removes the declarator through ChildRoleUtil, which is given only the comma token type.
      ChildRoleUtil.RemoveItem(this, param, CSharpTokenType.COMMA);
    }
  }
}
