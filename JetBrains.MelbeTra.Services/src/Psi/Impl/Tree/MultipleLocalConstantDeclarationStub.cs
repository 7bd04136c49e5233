/*
 * Models a local constant declaration such as 'const int a, b' as a composite node. Its
 * role-bearing children are the const keyword, a TYPE_USAGE and LOCAL_CONSTANT_DECLARATION
 * declarators separated by commas; no attribute, modifier or semicolon child gets a role here.
 * GetChildRole and the getters share the role constants. SetTypeUsage edits the type slot under a
 * write lock, and only after finding the keyword first.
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
  internal class MultipleLocalConstantDeclarationStub : CompositeElement, IMultipleLocalConstantDeclarationNode
  {
    /// <summary>
    /// The keyword role is 35 here, while the event stub uses 37 for its keyword.
    /// </summary>
    public const ChildRole KEYWORD = (ChildRole) 35;

    public const ChildRole CSHARP_TYPE = ChildRole.CSHARP_TYPE;

    /// <summary>
    /// The role for LOCAL_CONSTANT_DECLARATION children; Declarators and the add methods use it.
    /// </summary>
    public const ChildRole DECLARATOR = (ChildRole) 37;

    public const ChildRole CSHARP_COMMA = ChildRole.CSHARP_COMMA;

    /// <summary>
    /// This internal constructor fixes the element type as MULTIPLE_LOCAL_CONSTANT_DECLARATION.
    /// </summary>
    internal MultipleLocalConstantDeclarationStub() : base((short) ElementType.MULTIPLE_LOCAL_CONSTANT_DECLARATION)
    {
    }

    public override void Accept(TreeNodeVisitor visitor)
    {
      visitor.VisitMultipleLocalConstantDeclarationNode(this);
    }

    /// <summary>
    /// Any other child type, a semicolon among them, maps to ChildRole.NONE.
    /// </summary>
    public override ChildRole GetChildRole(TreeElement child)
    {
      switch (child.type)
      {
        case (short) ElementType.LOCAL_CONSTANT_DECLARATION:
          return DECLARATOR;

        case (short) TokenTypeEnum.COMMA:
          return ChildRole.CSHARP_COMMA;

        case (short) TokenTypeEnum.CONST_KEYWORD:
          return KEYWORD;

        case (short) ElementType.TYPE_USAGE:
          return ChildRole.CSHARP_TYPE;

        default:
          return ChildRole.NONE;
      }
    }

    public ITokenNode[] Comma
    {
      get { return (ITokenNode[]) FindChildrenByRole(ChildRole.CSHARP_COMMA, EmptyArrays.EMPTY_ITokenNode); }
    }

    public ITokenNode ConstKeyword
    {
      get { return (ITokenNode) FindChildByRole(KEYWORD); }
    }

    public IMultipleDeclarationMemberNode[] Declarators
    {
      get
      {
        return (IMultipleDeclarationMemberNode[]) FindChildrenByRole(DECLARATOR,
          EmptyArrays.EMPTY_IMultipleDeclarationMemberNode);
      }
    }

    public ITypeUsageNode TypeUsage
    {
      get { return (ITypeUsageNode) FindChildByRole(ChildRole.CSHARP_TYPE); }
    }

    /// <summary>
    /// Requires the const keyword as the very first child; otherwise it returns null without
    /// editing. After the keyword, an existing TYPE_USAGE is replaced, or deleted with null
    /// returned when param is null. A missing type is inserted before the next child or appended.
    /// Example: in 'const a' a declarator follows 'const', so the type goes before it.
    /// </summary>
    public virtual ITypeUsageNode SetTypeUsage(ITypeUsageNode param)
    {
      TreeElement anchor;
      TreeElement firstChild;
      ITypeUsageNode result;
      // Disposed in finally, so the two early returns below also release the lock.
      WriteLockCookie cookie = WriteLockCookie.Create(IsPhysical());
      try
      {
        anchor = null;
        TreeElement newFirstChild = null;
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild == null) return (ITypeUsageNode) newFirstChild;
        if (firstChild.type == (short) TokenTypeEnum.CONST_KEYWORD) anchor = firstChild;
        else return (ITypeUsageNode) newFirstChild;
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

    public override System.String ToString()
    {
      return "IMultipleLocalConstantDeclaration";
    }

    /// <summary>
    /// Delegates to ChildRoleUtil with role 37 of this class and the comma token type, so new
    /// declarators get the same role and separator as parsed ones.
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
      ChildRoleUtil.RemoveItem(this, param, CSharpTokenType.COMMA);
    }
  }
}
