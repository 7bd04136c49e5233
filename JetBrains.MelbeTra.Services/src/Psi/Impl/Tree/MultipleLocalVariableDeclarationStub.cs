/*
 * Models a local variable declaration with several declarators, such as 'int a, b', as a composite
 * node. Its role-bearing children are a TYPE_USAGE followed by LOCAL_VARIABLE_DECLARATION
 * declarators separated by commas. GetChildRole maps child type codes to the role constants, and
 * the getters read children back by those roles. SetTypeUsage edits the leading type slot under a
 * write lock. Declarators are added and removed through ChildRoleUtil, which is given the comma
 * token type.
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
  internal class MultipleLocalVariableDeclarationStub : CompositeElement, IMultipleLocalVariableDeclarationNode
  {
    public const ChildRole CSHARP_TYPE = ChildRole.CSHARP_TYPE;

    /// <summary>
    /// 36 means declarator here, while the event and field stubs use 36 for modifiers.
    /// </summary>
    public const ChildRole DECLARATOR = (ChildRole) 36;

    public const ChildRole CSHARP_COMMA = ChildRole.CSHARP_COMMA;

    /// <summary>
    /// Fixes the element type as MULTIPLE_LOCAL_VARIABLE_DECLARATION.
    /// </summary>
    internal MultipleLocalVariableDeclarationStub() : base((short) ElementType.MULTIPLE_LOCAL_VARIABLE_DECLARATION)
    {
    }

    public override void Accept(TreeNodeVisitor visitor)
    {
      visitor.VisitMultipleLocalVariableDeclarationNode(this);
    }

    /// <summary>
    /// Only three child types get roles; any other type, keyword tokens included, gets
    /// ChildRole.NONE.
    /// </summary>
    public override ChildRole GetChildRole(TreeElement child)
    {
      switch (child.type)
      {
        case (short) ElementType.LOCAL_VARIABLE_DECLARATION:
          return DECLARATOR;

        case (short) TokenTypeEnum.COMMA:
          return ChildRole.CSHARP_COMMA;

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
    /// The type is expected as the first child. With no children, param is appended. An existing
    /// TYPE_USAGE is replaced, or deleted with null returned when param is null. Any other first
    /// child, such as the first declarator in 'a, b', gets param inserted before it.
    /// </summary>
    public virtual ITypeUsageNode SetTypeUsage(ITypeUsageNode param)
    {
      TreeElement anchor;
      TreeElement firstChild;
      ITypeUsageNode result;
      // Released in finally according to the IsPhysical() choice made here, even when an edit
      // throws.
      WriteLockCookie cookie = WriteLockCookie.Create(IsPhysical());
      try
      {
        anchor = null;
        TreeElement newFirstChild = null;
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
      return "IMultipleLocalVariableDeclaration";
    }

    /// <summary>
    /// Uses this class's declarator role 36 and the comma token type, so the inserted declarator is
    /// tagged like parsed ones and kept comma-separated.
    /// </summary>
    public IMultipleDeclarationMemberNode AddDeclaratorBefore(IMultipleDeclarationMemberNode param, IMultipleDeclarationMemberNode anchor)
    {
      return (IMultipleDeclarationMemberNode) ChildRoleUtil.AddItemBefore(this, param, anchor, DECLARATOR, CSharpTokenType.COMMA, ChildRole.NONE);
    }

    public IMultipleDeclarationMemberNode AddDeclaratorAfter(IMultipleDeclarationMemberNode param, IMultipleDeclarationMemberNode anchor)
    {
      return (IMultipleDeclarationMemberNode) ChildRoleUtil.AddItemAfter(this, param, anchor, DECLARATOR, CSharpTokenType.COMMA, ChildRole.NONE);
    }

    /// <summary>
    /// Passes only the comma token type, no role, to ChildRoleUtil.RemoveItem.
    /// </summary>
    public void RemoveDeclarator(IMultipleDeclarationMemberNode param)
    {
      ChildRoleUtil.RemoveItem(this, param, CSharpTokenType.COMMA);
    }
  }
}
