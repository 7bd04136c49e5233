/*
 * A VB syntax tree node for an object-creation expression, whose children are expected in the
 * order New keyword, declared type usage, argument list. GetChildRole maps each child's element
 * type to a role number, and the three getters look children up by those numbers through
 * FindChildByRole. SetType and SetArgumentList walk the filtered children in that same order
 * inside a write-lock cookie. Each then inserts, replaces or deletes its target child, depending
 * on what follows its predecessor and whether the new value is null.
 */
#pragma warning disable 108

namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
  using System;

  using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
  using JetBrains.MelbeTra.Shell;

  internal class ObjectCreationExpressionStub : VBExpressionBase, IObjectCreationExpressionNode, IObjectCreationExpression
  {
    public const short VB_KEYWORD = 20;
    public const short VB_TYPE_USAGE = 30;
    public const short VB_ARGUMENT_LIST = 29;
    /// <summary>
    /// Both predefined and user-declared type usages are in this set, so either kind of child gets
    /// role VB_TYPE_USAGE (30).
    /// </summary>
    private static readonly NodeTypeSet CHILD_ROLE_0 = new NodeTypeSet(ElementType.PREDEFINED_DECLARED_TYPE_USAGE, ElementType.USER_DECLARED_TYPE_USAGE);

    internal ObjectCreationExpressionStub() : base(ElementType.OBJECT_CREATION_EXPRESSION)
    {
    }


    public override void Accept(ElementVisitor visitor)
    {
      visitor.VisitObjectCreationExpression(this);
    }

    public override void Accept(TreeNodeVisitor visitor)
    {
      visitor.VisitObjectCreationExpressionNode(this);
    }

    /// <summary>
    /// Any child type other than the three listed gets role 0, which matches none of the role
    /// constants.
    /// </summary>
    public override short GetChildRole(TreeElement child)
    {
      if ((object)child.type == (object)TokenType.NEW_KEYWORD) return VB_KEYWORD;
      if (CHILD_ROLE_0[child.type]) return VB_TYPE_USAGE;
      if ((object)child.type == (object)ElementType.ARGUMENT_LIST) return VB_ARGUMENT_LIST;
      return 0;
    }

    public IArgumentListNode ArgumentList { get {
      return (IArgumentListNode) FindChildByRole(VB_ARGUMENT_LIST);
    } }

    public JetBrains.MelbeTra.Psi.ITokenNode NewKeyword { get {
      return (JetBrains.MelbeTra.Psi.ITokenNode) FindChildByRole(VB_KEYWORD);
    } }

    public IDeclaredTypeUsageNode Type { get {
      return (IDeclaredTypeUsageNode) FindChildByRole(VB_TYPE_USAGE);
    } }

    ///<summary>Setter for <see cref="ArgumentList"/><para></para>Acquires write lock</summary>
    public virtual IArgumentListNode SetArgumentList(IArgumentListNode param)
    {
      using (WriteLockCookie.Create(IsPhysical()))
      {
      TreeElement anchor = null;
      TreeElement firstChild = GetNextFilteredChild(anchor);
      IArgumentListNode result = null;
      firstChild = GetNextFilteredChild(anchor);
      // An empty node, or one not starting with New, is left untouched and null is returned,
      // because the argument list's place is found by walking past the keyword and the type.
      if (firstChild == null) return result;
      if ((object)firstChild.type == (object)TokenType.NEW_KEYWORD)
        anchor = firstChild;
      else
        return result;
      firstChild = GetNextFilteredChild(anchor);
      if (firstChild == null) return result;
      // For "New Foo", anchor now points at Foo; the next filtered child decides whether to
      // append, insert or replace.
      if ((object)firstChild.type == (object)ElementType.PREDEFINED_DECLARED_TYPE_USAGE || (object)firstChild.type == (object)ElementType.USER_DECLARED_TYPE_USAGE)
        anchor = firstChild;
      else
        return result;
      firstChild = GetNextFilteredChild(anchor);
      if (firstChild == null)
      {
        if (param == null) return null;
        // Nothing follows the type, so param is appended after it; a null param here has nothing
        // to remove and yields null.
        result = (IArgumentListNode) (anchor = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, param));
      }
      else
      {
        if ((object)firstChild.type != (object)ElementType.ARGUMENT_LIST)
        {
          if (param == null) return null;
          // Some other child follows the type, so param goes before it, keeping the argument list
          // directly after the type.
          result = (IArgumentListNode) (anchor = (TreeElement) ModificationUtil.AddChildBefore(firstChild, param));
          return result;
        }
        if (param != null)
        {
          // The returned node is whatever ReplaceChild yields.
          result = (IArgumentListNode)(anchor = (TreeElement)ModificationUtil.ReplaceChild(firstChild, param));
          return result;
        }
        anchor = GetNextFilteredChild(firstChild);
        // A null param with an existing argument list deletes that list, and the method returns
        // null.
        ModificationUtil.DeleteChild(firstChild);
      }
      return result;
      }
    }

    ///<summary>Setter for <see cref="Type"/><para></para>Acquires write lock</summary>
    public virtual IDeclaredTypeUsageNode SetType(IDeclaredTypeUsageNode param)
    {
      using (WriteLockCookie.Create(IsPhysical()))
      {
      TreeElement anchor = null;
      TreeElement firstChild = GetNextFilteredChild(anchor);
      IDeclaredTypeUsageNode result = null;
      firstChild = GetNextFilteredChild(anchor);
      if (firstChild == null) return result;
      if ((object)firstChild.type == (object)TokenType.NEW_KEYWORD)
        anchor = firstChild;
      else
        return result;
      // The type must come right after New, so the walk stops here; a missing New returns null.
      firstChild = GetNextFilteredChild(anchor);
      if (firstChild == null)
      {
        if (param == null) return null;
        result = (IDeclaredTypeUsageNode) (anchor = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, param));
      }
      else
      {
        if ((object)firstChild.type != (object)ElementType.PREDEFINED_DECLARED_TYPE_USAGE && (object)firstChild.type != (object)ElementType.USER_DECLARED_TYPE_USAGE)
        {
          if (param == null) return null;
          // If New is followed by something that is not a type usage, such as an argument list,
          // the new type is inserted before it.
          result = (IDeclaredTypeUsageNode) (anchor = (TreeElement) ModificationUtil.AddChildBefore(firstChild, param));
          return result;
        }
        if (param != null)
        {
          result = (IDeclaredTypeUsageNode)(anchor = (TreeElement)ModificationUtil.ReplaceChild(firstChild, param));
          return result;
        }
        anchor = GetNextFilteredChild(firstChild);
        // A null param removes the existing type usage and returns null.
        ModificationUtil.DeleteChild(firstChild);
      }
      return result;
      }
    }

    public override string ToString()
    {
      // Returns the interface name rather than the expression's source text.
      return "IObjectCreationExpression";
    }
  }
}
