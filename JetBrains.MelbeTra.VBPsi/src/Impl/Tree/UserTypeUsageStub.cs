/*
 * Two VB PSI composite nodes map their children to numeric roles by element type and expose typed
 * getters that find a child by role. Their setters insert, replace or delete a single child slot,
 * keeping the children in a fixed order. UserTypeUsageStub holds a reference name, which the array
 * modifiers list setter requires to come first, and an optional array modifiers list after it.
 * InvocationStatementStub holds an optional Call keyword followed by a primary expression. Each
 * setter takes a write lock, walks filtered children from the start to locate its slot, edits
 * through ModificationUtil, and returns the inserted or replacing node, or null.
 */
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
using JetBrains.MelbeTra.Shell;

namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
  internal class UserTypeUsageStub : VBCompositeElement, IUserTypeUsageNode, IUserTypeUsage {
    /// <summary>
    /// These role numbers are returned by GetChildRole and passed to FindChildByRole.
    /// </summary>
    public const short TYPE_NAME = 101;
    public const short VB_ARRAY_MODIFIERS_LIST = 36;

    internal UserTypeUsageStub()
      : base(ElementType.USER_TYPE_USAGE) {
    }

    public override void Accept(ElementVisitor visitor) {
      visitor.VisitUserTypeUsage(this);
    }

    public override void Accept(TreeNodeVisitor visitor) {
      visitor.VisitUserTypeUsageNode(this);
    }

    public override short GetChildRole(TreeElement child) {
      if (child.type == ElementType.REFERENCE_NAME) {
        return TYPE_NAME;
      }
      if (child.type == ElementType.ARRAY_MODIFIERS_LIST) {
        return VB_ARRAY_MODIFIERS_LIST;
      }
      // Any other child type gets role 0, which none of the getters ask for.
      return 0;
    }

    public IArrayModifiersListNode ArrayModifiersList {
      get { return (IArrayModifiersListNode) FindChildByRole(VB_ARRAY_MODIFIERS_LIST); }
    }

    /// <summary>
    /// TypeName and TypeNameNode read the same child under two interface types; the cast throws if
    /// that child does not implement the requested interface.
    /// </summary>
    public IReferenceName TypeName {
      get { return (IReferenceName) FindChildByRole(TYPE_NAME); }
    }

    public IReferenceNameNode TypeNameNode {
      get { return (IReferenceNameNode) FindChildByRole(TYPE_NAME); }
    }

    public virtual IArrayModifiersListNode SetArrayModifiersList(IArrayModifiersListNode param) {
      // The write lock covers the whole edit and is released by the using block even if
      // ModificationUtil throws.
      using (WriteLockCookie.Create(IsPhysical())) {
        TreeElement anchor = null;
        TreeElement firstChild = GetNextFilteredChild(anchor);
        TreeElement replacedChild = null;
        firstChild = GetNextFilteredChild(anchor);
        // The array modifiers list may only follow the type name. If the first filtered child is
        // missing or is not a REFERENCE_NAME, nothing is changed and null is returned.
        if (firstChild == null) return (IArrayModifiersListNode) replacedChild;
        if (firstChild.type == ElementType.REFERENCE_NAME) anchor = firstChild; else return (IArrayModifiersListNode) replacedChild;
        // The child after the type name decides the action: if there is none, the list is appended
        // after the name; an existing list is replaced or deleted; any other child gets the new
        // list inserted before it.
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild == null) {
          // Clearing a list that is absent changes nothing and returns null.
          if (param == null) return null;
          replacedChild = anchor = ModificationUtil.AddChildAfter(this, anchor, (TreeElement) param);
        } else if (firstChild.type == ElementType.ARRAY_MODIFIERS_LIST) {
          // Passing null deletes the existing list, and the result is then null because
          // replacedChild is never set on that branch.
          if (param != null) replacedChild = anchor = ModificationUtil.ReplaceChild(firstChild, (TreeElement) param); else {
            anchor = GetNextFilteredChild(firstChild);
            ModificationUtil.DeleteChild(firstChild);
          }
        } else {
          if (param == null) return null;
          // AddChildBefore keeps the list directly after the name when some other child follows;
          // for example, name, X becomes name, list, X.
          replacedChild = ModificationUtil.AddChildBefore(firstChild, (TreeElement) param);
          anchor = firstChild;
        }
        return (IArrayModifiersListNode) replacedChild;
      }
    }

    /// <summary>
    /// This uses the same slot logic as SetArrayModifiersList, but for the leading slot. With no
    /// anchor, the first filtered child is checked directly. An empty node gets the name appended,
    /// an existing REFERENCE_NAME is replaced or deleted, and a leading array list gets the name
    /// inserted before it.
    /// </summary>
    public virtual IReferenceName SetTypeName(IReferenceName param) {
      using (WriteLockCookie.Create(IsPhysical())) {
        TreeElement anchor = null;
        TreeElement firstChild = GetNextFilteredChild(anchor);
        TreeElement replacedChild = null;
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild == null) {
          if (param == null) return null;
          replacedChild = anchor = ModificationUtil.AddChildAfter(this, anchor, (TreeElement) param);
        } else if (firstChild.type == ElementType.REFERENCE_NAME) {
          if (param != null) replacedChild = anchor = ModificationUtil.ReplaceChild(firstChild, (TreeElement) param); else {
            anchor = GetNextFilteredChild(firstChild);
            ModificationUtil.DeleteChild(firstChild);
          }
        } else {
          if (param == null) return null;
          replacedChild = ModificationUtil.AddChildBefore(firstChild, (TreeElement) param);
          anchor = firstChild;
        }
        return (IReferenceName) replacedChild;
      }
    }

    /// <summary>
    /// This is identical to SetTypeName except for the parameter and return types, so both setters
    /// edit the same REFERENCE_NAME slot.
    /// </summary>
    public virtual IReferenceNameNode SetTypeNameNode(IReferenceNameNode param) {
      using (WriteLockCookie.Create(IsPhysical())) {
        TreeElement anchor = null;
        TreeElement firstChild = GetNextFilteredChild(anchor);
        TreeElement replacedChild = null;
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild == null) {
          if (param == null) return null;
          replacedChild = anchor = ModificationUtil.AddChildAfter(this, anchor, (TreeElement) param);
        } else if (firstChild.type == ElementType.REFERENCE_NAME) {
          if (param != null) replacedChild = anchor = ModificationUtil.ReplaceChild(firstChild, (TreeElement) param); else {
            anchor = GetNextFilteredChild(firstChild);
            ModificationUtil.DeleteChild(firstChild);
          }
        } else {
          if (param == null) return null;
          replacedChild = ModificationUtil.AddChildBefore(firstChild, (TreeElement) param);
          anchor = firstChild;
        }
        return (IReferenceNameNode) replacedChild;
      }
    }

    public override string ToString() {
      return "IUserTypeUsage";
    }
  }

  internal class InvocationStatementStub : VBCompositeElement, IInvocationStatementNode, IInvocationStatement  {
    public const short VB_KEYWORD = 20;
    public const short EXPR = 102;
    /// <summary>
    /// These are the element types accepted as the invocation's expression; GetChildRole maps any
    /// of them to EXPR through an indexed membership test on the set.
    /// </summary>
    static private readonly NodeTypeSet CHILD_ROLE_0 = new NodeTypeSet(
      ElementType.ADDRESS_OF_EXPRESSION,
      ElementType.ARRAY_CREATION_EXPRESSION,
      ElementType.BUILT_IN_TYPE_NAME_EXPRESSION,
      ElementType.CAST_EXPRESSION,
      ElementType.DICTIONARY_ACCESS_EXPRESSION,
      ElementType.GET_TYPE_EXPRESSION,
      ElementType.INDEX_EXPRESSION,
      ElementType.INSTANCE_EXPRESSION,
      ElementType.LITERAL_EXPRESSION,
      ElementType.NAMESPACE_PREFIX_EXPRESSION,
      ElementType.OBJECT_CREATION_EXPRESSION,
      ElementType.PARENTHESIZED_EXPRESSION,
      ElementType.REFERENCE_EXPRESSION);

    internal InvocationStatementStub()
      : base(ElementType.INVOCATION_STATEMENT) {
    }

    public override void Accept(ElementVisitor visitor) {
      visitor.VisitInvocationStatement(this);
    }

    public override void Accept(TreeNodeVisitor visitor) {
      visitor.VisitInvocationStatementNode(this);
    }

    public override short GetChildRole(TreeElement child) {
      if (CHILD_ROLE_0[child.type]) {
        return EXPR;
      }
      if (child.type == TokenType.CALL_KEYWORD) {
        return VB_KEYWORD;
      }
      return 0;
    }

    public ITokenNode CallKeyword {
      get { return (ITokenNode) FindChildByRole(VB_KEYWORD); }
    }

    public IPrimaryExpression Expression {
      get { return (IPrimaryExpression) FindChildByRole(EXPR); }
    }

    public IPrimaryExpressionNode ExpressionNode {
      get { return (IPrimaryExpressionNode) FindChildByRole(EXPR); }
    }

    /// <summary>
    /// The expression follows an optional Call keyword. When the first filtered child is that
    /// keyword, it becomes the anchor, so the search and any insertion start after it.
    /// </summary>
    public virtual IPrimaryExpression SetExpression(IPrimaryExpression param) {
      using (WriteLockCookie.Create(IsPhysical())) {
        TreeElement anchor = null;
        TreeElement firstChild = GetNextFilteredChild(anchor);
        TreeElement replacedChild = null;
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild != null && firstChild.type == TokenType.CALL_KEYWORD) {
          // With anchor still null, this fetches the first filtered child again, the keyword just
          // tested, which then becomes the anchor.
          firstChild = GetNextFilteredChild(anchor);
          if (firstChild == null) return (IPrimaryExpression) replacedChild;
          if (firstChild.type == TokenType.CALL_KEYWORD) anchor = firstChild; else return (IPrimaryExpression) replacedChild;
        }
        // The next child decides the action. If there is none, the expression is appended after
        // the anchor; a child of any type listed in CHILD_ROLE_0 is replaced or deleted; anything
        // else gets the new expression inserted before it.
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild == null) {
          if (param == null) return null;
          // For example, when the statement holds only Call, the expression is added after the
          // keyword; when the statement is empty, it is added with a null anchor.
          replacedChild = anchor = ModificationUtil.AddChildAfter(this, anchor, (TreeElement) param);
        } else if (firstChild.type == ElementType.OBJECT_CREATION_EXPRESSION || firstChild.type == ElementType.REFERENCE_EXPRESSION ||
          firstChild.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || firstChild.type == ElementType.CAST_EXPRESSION ||
          firstChild.type == ElementType.INDEX_EXPRESSION || firstChild.type == ElementType.DICTIONARY_ACCESS_EXPRESSION ||
          firstChild.type == ElementType.GET_TYPE_EXPRESSION || firstChild.type == ElementType.PARENTHESIZED_EXPRESSION ||
          firstChild.type == ElementType.INSTANCE_EXPRESSION || firstChild.type == ElementType.ARRAY_CREATION_EXPRESSION ||
          firstChild.type == ElementType.LITERAL_EXPRESSION || firstChild.type == ElementType.NAMESPACE_PREFIX_EXPRESSION ||
          firstChild.type == ElementType.ADDRESS_OF_EXPRESSION) {
          if (param != null) replacedChild = anchor = ModificationUtil.ReplaceChild(firstChild, (TreeElement) param); else {
            anchor = GetNextFilteredChild(firstChild);
            ModificationUtil.DeleteChild(firstChild);
          }
        } else {
          if (param == null) return null;
          // Inserting before an unexpected child keeps the expression directly after the keyword,
          // and the returned node is the inserted one.
          replacedChild = ModificationUtil.AddChildBefore(firstChild, (TreeElement) param);
          anchor = firstChild;
        }
        return (IPrimaryExpression) replacedChild;
      }
    }

    /// <summary>
    /// This is the same as SetExpression, typed as the node interface; both setters edit the one
    /// EXPR slot.
    /// </summary>
    public virtual IPrimaryExpressionNode SetExpressionNode(IPrimaryExpressionNode param) {
      using (WriteLockCookie.Create(IsPhysical())) {
        TreeElement anchor = null;
        TreeElement firstChild = GetNextFilteredChild(anchor);
        TreeElement replacedChild = null;
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild != null && firstChild.type == TokenType.CALL_KEYWORD) {
          firstChild = GetNextFilteredChild(anchor);
          if (firstChild == null) return (IPrimaryExpressionNode) replacedChild;
          if (firstChild.type == TokenType.CALL_KEYWORD) anchor = firstChild; else return (IPrimaryExpressionNode) replacedChild;
        }
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild == null) {
          if (param == null) return null;
          replacedChild = anchor = ModificationUtil.AddChildAfter(this, anchor, (TreeElement) param);
        } else if (firstChild.type == ElementType.OBJECT_CREATION_EXPRESSION || firstChild.type == ElementType.REFERENCE_EXPRESSION ||
          firstChild.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || firstChild.type == ElementType.CAST_EXPRESSION ||
          firstChild.type == ElementType.INDEX_EXPRESSION || firstChild.type == ElementType.DICTIONARY_ACCESS_EXPRESSION ||
          firstChild.type == ElementType.GET_TYPE_EXPRESSION || firstChild.type == ElementType.PARENTHESIZED_EXPRESSION ||
          firstChild.type == ElementType.INSTANCE_EXPRESSION || firstChild.type == ElementType.ARRAY_CREATION_EXPRESSION ||
          firstChild.type == ElementType.LITERAL_EXPRESSION || firstChild.type == ElementType.NAMESPACE_PREFIX_EXPRESSION ||
          firstChild.type == ElementType.ADDRESS_OF_EXPRESSION) {
          if (param != null) replacedChild = anchor = ModificationUtil.ReplaceChild(firstChild, (TreeElement) param); else {
            anchor = GetNextFilteredChild(firstChild);
            ModificationUtil.DeleteChild(firstChild);
          }
        } else {
          if (param == null) return null;
          replacedChild = ModificationUtil.AddChildBefore(firstChild, (TreeElement) param);
          anchor = firstChild;
        }
        return (IPrimaryExpressionNode) replacedChild;
      }
    }

    public override string ToString() {
      return "IInvocationStatement";
    }
  }
}
