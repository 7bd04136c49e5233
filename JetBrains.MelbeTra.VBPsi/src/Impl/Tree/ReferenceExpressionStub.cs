/*
 * Models a VB reference expression node whose children, in order, are an optional qualifier
 * expression, a dot token, an identifier and a type argument list. GetChildRole tags each child
 * with a role number, the read-only properties fetch a child by that role, and each Set method
 * edits one slot under a write lock cookie. A setter walks the children from the first one, steps
 * past the slots that must come before its own, then replaces, deletes or inserts the target
 * child. When the expected prefix is absent, a setter makes no edit and returns null.
 */
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.ExtensionsAPI;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
using JetBrains.MelbeTra.Shell;

namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree {
  internal abstract class ReferenceExpressionStub : VBExpressionBase {
    /// <summary>
    /// Role numbers for the four child slots: qualifier 21, dot 1, identifier 22, type argument
    /// list 26. GetChildRole and the properties use the literal numbers rather than these
    /// constants, so editing a value here does not change the roles the node reports.
    /// </summary>
    public const short VB_QUALIFIER = 21;
    public const short VB_DOT = 1;
    public const short VB_REFERENCE = 22;
    public const short VB_TYPE_ARGUMENT_LIST = 26;
    /// <summary>
    /// The thirteen expression node types that count as the qualifier (role 21). The Set methods
    /// repeat the same thirteen types in inline comparisons, so a type added here is recognised by
    /// GetChildRole but not by the setters unless those lists change too.
    /// </summary>
    private static readonly NodeTypeSet CHILD_ROLE_0 = new NodeTypeSet(ElementType.ADDRESS_OF_EXPRESSION, ElementType.ARRAY_CREATION_EXPRESSION, ElementType.BUILT_IN_TYPE_NAME_EXPRESSION, ElementType.CAST_EXPRESSION, ElementType.DICTIONARY_ACCESS_EXPRESSION, ElementType.GET_TYPE_EXPRESSION, ElementType.INDEX_EXPRESSION, ElementType.INSTANCE_EXPRESSION, ElementType.LITERAL_EXPRESSION, ElementType.NAMESPACE_PREFIX_EXPRESSION, ElementType.OBJECT_CREATION_EXPRESSION, ElementType.PARENTHESIZED_EXPRESSION, ElementType.REFERENCE_EXPRESSION);

    /// <summary>
    /// Every instance reports REFERENCE_EXPRESSION as its element type, which is also in the
    /// qualifier set, so one reference expression can sit as the qualifier of another.
    /// </summary>
    public ReferenceExpressionStub()
        : base(ElementType.REFERENCE_EXPRESSION) {
    }

    /// <summary>
    /// Each child type maps to exactly one role, and any type not listed gets role 0. A child of
    /// type REFERENCE_EXPRESSION, such as a nested a.b, gets 21, while the trailing identifier gets
    /// 22.
    /// </summary>
    public override short GetChildRole(TreeElement child) {
      if (child.type == ElementType.V_B_IDENTIFIER) return (short)22;
      if (child.type == ElementType.TYPE_ARGUMENT_LIST) return (short)26;
      if (child.type == TokenType.DOT) return (short)1;
      if (CHILD_ROLE_0[child.type]) return (short)21;
      return (short)0;
    }

    /// <summary>
    /// Reads the role-21 child; a child that does not implement IPrimaryExpression makes the cast
    /// throw. BaseExpressionNode reads the same child through the node interface.
    /// </summary>
    public IPrimaryExpression BaseExpression {
      get {
        return (IPrimaryExpression)FindChildByRole(21);
      }
    }

    public IPrimaryExpressionNode BaseExpressionNode {
      get {
        return (IPrimaryExpressionNode)FindChildByRole(21);
      }
    }

    /// <summary>
    /// Dot, Reference and TypeArgumentList each read one role slot the same way, with a hard cast
    /// on whatever child FindChildByRole returns.
    /// </summary>
    public ITokenNode Dot {
      get {
        return (ITokenNode)FindChildByRole(1);
      }
    }

    public IVBIdentifierNode Reference {
      get {
        return (IVBIdentifierNode)FindChildByRole(22);
      }
    }

    public ITypeArgumentListNode TypeArgumentList {
      get {
        return (ITypeArgumentListNode)FindChildByRole(26);
      }
    }

    /// <summary>
    /// Replaces, removes or inserts the qualifier, the first child the walk finds, and returns the
    /// child now in that slot, or null after a removal. With children [A, ., b] and X passed in, A
    /// is replaced to give [X, ., b]; passing null deletes A, giving [., b]; with [., b] and X the
    /// new node goes before the dot. A node whose first child is neither a qualifier nor a dot is
    /// left as it is and null comes back, so a bare name b cannot gain a qualifier here, as no dot
    /// is added.
    /// </summary>
    public virtual IPrimaryExpression SetBaseExpression(IPrimaryExpression param) {
      TreeElement firstChild = null;
      TreeElement anchor = GetNextFilteredChild(firstChild);
      TreeElement result = null;
      // The lookup is repeated inside the write lock cookie scope, created from IsPhysical(), so
      // the checks and the edit both see the children as they are under the lock.
      using (WriteLockCookie.Create(this.IsPhysical())) {
        anchor = GetNextFilteredChild(firstChild);
        // Entry check: the first child must be the dot or one of the thirteen qualifier types; any
        // other layout returns null without edits.
        if (anchor.type == TokenType.DOT || anchor.type == ElementType.ADDRESS_OF_EXPRESSION || anchor.type == ElementType.ARRAY_CREATION_EXPRESSION || anchor.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || anchor.type == ElementType.CAST_EXPRESSION || anchor.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || anchor.type == ElementType.GET_TYPE_EXPRESSION || anchor.type == ElementType.INDEX_EXPRESSION || anchor.type == ElementType.INSTANCE_EXPRESSION || anchor.type == ElementType.LITERAL_EXPRESSION || anchor.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || anchor.type == ElementType.OBJECT_CREATION_EXPRESSION || anchor.type == ElementType.PARENTHESIZED_EXPRESSION || anchor.type == ElementType.REFERENCE_EXPRESSION) {
          anchor = GetNextFilteredChild(firstChild);
          if (anchor == null) {
            if (param == null) return null;
            firstChild = anchor = (TreeElement)ModificationUtil.AddChildAfter(this, firstChild, (ITreeNode)param);
            result = anchor;
          }
          else if (anchor.type == ElementType.OBJECT_CREATION_EXPRESSION || anchor.type == ElementType.REFERENCE_EXPRESSION || anchor.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || anchor.type == ElementType.CAST_EXPRESSION || anchor.type == ElementType.INDEX_EXPRESSION || anchor.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || anchor.type == ElementType.GET_TYPE_EXPRESSION || anchor.type == ElementType.PARENTHESIZED_EXPRESSION || anchor.type == ElementType.INSTANCE_EXPRESSION || anchor.type == ElementType.ARRAY_CREATION_EXPRESSION || anchor.type == ElementType.LITERAL_EXPRESSION || anchor.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || anchor.type == ElementType.ADDRESS_OF_EXPRESSION) {
            if (param != null) {
              firstChild = anchor = (TreeElement)ModificationUtil.ReplaceChild(anchor, (ITreeNode)param);
              result = anchor;
            }
            else {
              firstChild = GetNextFilteredChild(anchor);
              ModificationUtil.DeleteChild(anchor);
            }
          }
          else {
            // Here the first child is the dot, so the qualifier slot is empty: the new node is
            // inserted in front of the dot, and null means there is nothing to remove.
            if (param == null) return null;
            result = (TreeElement)ModificationUtil.AddChildBefore(anchor, (ITreeNode)param);
            firstChild = anchor;
          }
        }
        else {
          return null;
        }
      }
      return (IPrimaryExpression)result;
    }

    /// <summary>
    /// Same edit as SetBaseExpression, taking and returning the node interface, so param goes to
    /// ModificationUtil without the ITreeNode cast; the same three layouts and the same null
    /// results apply.
    /// </summary>
    public virtual IPrimaryExpressionNode SetBaseExpressionNode(IPrimaryExpressionNode param) {
      TreeElement firstChild = null;
      TreeElement anchor = GetNextFilteredChild(firstChild);
      TreeElement result = null;
      using (WriteLockCookie.Create(this.IsPhysical())) {
        anchor = GetNextFilteredChild(firstChild);
        if (anchor.type == TokenType.DOT || anchor.type == ElementType.ADDRESS_OF_EXPRESSION || anchor.type == ElementType.ARRAY_CREATION_EXPRESSION || anchor.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || anchor.type == ElementType.CAST_EXPRESSION || anchor.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || anchor.type == ElementType.GET_TYPE_EXPRESSION || anchor.type == ElementType.INDEX_EXPRESSION || anchor.type == ElementType.INSTANCE_EXPRESSION || anchor.type == ElementType.LITERAL_EXPRESSION || anchor.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || anchor.type == ElementType.OBJECT_CREATION_EXPRESSION || anchor.type == ElementType.PARENTHESIZED_EXPRESSION || anchor.type == ElementType.REFERENCE_EXPRESSION) {
          anchor = GetNextFilteredChild(firstChild);
          if (anchor == null) {
            if (param == null) return null;
            firstChild = anchor = (TreeElement)ModificationUtil.AddChildAfter(this, firstChild, param);
            result = anchor;
          }
          else if (anchor.type == ElementType.OBJECT_CREATION_EXPRESSION || anchor.type == ElementType.REFERENCE_EXPRESSION || anchor.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || anchor.type == ElementType.CAST_EXPRESSION || anchor.type == ElementType.INDEX_EXPRESSION || anchor.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || anchor.type == ElementType.GET_TYPE_EXPRESSION || anchor.type == ElementType.PARENTHESIZED_EXPRESSION || anchor.type == ElementType.INSTANCE_EXPRESSION || anchor.type == ElementType.ARRAY_CREATION_EXPRESSION || anchor.type == ElementType.LITERAL_EXPRESSION || anchor.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || anchor.type == ElementType.ADDRESS_OF_EXPRESSION) {
            if (param != null) {
              firstChild = anchor = (TreeElement)ModificationUtil.ReplaceChild(anchor, param);
              result = anchor;
            }
            else {
              firstChild = GetNextFilteredChild(anchor);
              ModificationUtil.DeleteChild(anchor);
            }
          }
          else {
            if (param == null) return null;
            result = (TreeElement)ModificationUtil.AddChildBefore(anchor, param);
            firstChild = anchor;
          }
        }
        else {
          return null;
        }
      }
      return (IPrimaryExpressionNode)result;
    }

    /// <summary>
    /// Sets the identifier that follows the dot. The walk steps past an optional qualifier, then
    /// requires the dot, and without it returns null unchanged. After the dot, a missing child
    /// means param is appended, an existing identifier is replaced or, for null, deleted, and any
    /// other child, such as a type argument list, gets param inserted before it; for [A, .,
    /// &lt;TypeArgs&gt;] and c the result is [A, ., c, &lt;TypeArgs&gt;].
    /// </summary>
    public virtual IVBIdentifierNode SetReference(IVBIdentifierNode param) {
      TreeElement firstChild = null;
      TreeElement anchor = GetNextFilteredChild(firstChild);
      TreeElement result = null;
      using (WriteLockCookie.Create(this.IsPhysical())) {
        anchor = GetNextFilteredChild(firstChild);
        if (anchor.type == TokenType.DOT || anchor.type == ElementType.ADDRESS_OF_EXPRESSION || anchor.type == ElementType.ARRAY_CREATION_EXPRESSION || anchor.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || anchor.type == ElementType.CAST_EXPRESSION || anchor.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || anchor.type == ElementType.GET_TYPE_EXPRESSION || anchor.type == ElementType.INDEX_EXPRESSION || anchor.type == ElementType.INSTANCE_EXPRESSION || anchor.type == ElementType.LITERAL_EXPRESSION || anchor.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || anchor.type == ElementType.OBJECT_CREATION_EXPRESSION || anchor.type == ElementType.PARENTHESIZED_EXPRESSION || anchor.type == ElementType.REFERENCE_EXPRESSION) {
          anchor = GetNextFilteredChild(firstChild);
          // Optional qualifier: when the first child is one, it becomes the position the walk
          // continues from; a leading dot skips this step.
          if (anchor != null && (anchor.type == ElementType.ADDRESS_OF_EXPRESSION || anchor.type == ElementType.ARRAY_CREATION_EXPRESSION || anchor.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || anchor.type == ElementType.CAST_EXPRESSION || anchor.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || anchor.type == ElementType.GET_TYPE_EXPRESSION || anchor.type == ElementType.INDEX_EXPRESSION || anchor.type == ElementType.INSTANCE_EXPRESSION || anchor.type == ElementType.LITERAL_EXPRESSION || anchor.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || anchor.type == ElementType.OBJECT_CREATION_EXPRESSION || anchor.type == ElementType.PARENTHESIZED_EXPRESSION || anchor.type == ElementType.REFERENCE_EXPRESSION)) {
            anchor = GetNextFilteredChild(firstChild);
            if (anchor == null) return (IVBIdentifierNode)result;
            if (anchor.type == ElementType.OBJECT_CREATION_EXPRESSION || anchor.type == ElementType.REFERENCE_EXPRESSION || anchor.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || anchor.type == ElementType.CAST_EXPRESSION || anchor.type == ElementType.INDEX_EXPRESSION || anchor.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || anchor.type == ElementType.GET_TYPE_EXPRESSION || anchor.type == ElementType.PARENTHESIZED_EXPRESSION || anchor.type == ElementType.INSTANCE_EXPRESSION || anchor.type == ElementType.ARRAY_CREATION_EXPRESSION || anchor.type == ElementType.LITERAL_EXPRESSION || anchor.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || anchor.type == ElementType.ADDRESS_OF_EXPRESSION) {
              firstChild = anchor;
            }
            else {
              return (IVBIdentifierNode)result;
            }
          }
          // The dot is required; if the next child is missing or is anything else, result is still
          // null and is returned with no edit, so [A, b] stays untouched.
          anchor = GetNextFilteredChild(firstChild);
          if (anchor == null) return (IVBIdentifierNode)result;
          if (anchor.type == TokenType.DOT) {
            firstChild = anchor;
          }
          else {
            return (IVBIdentifierNode)result;
          }
          anchor = GetNextFilteredChild(firstChild);
          // Nothing follows the dot: param is added after it, so [A, .] becomes [A, ., c].
          if (anchor == null) {
            if (param == null) return null;
            firstChild = anchor = (TreeElement)ModificationUtil.AddChildAfter(this, firstChild, param);
            result = anchor;
          }
          else if (anchor.type == ElementType.V_B_IDENTIFIER) {
            if (param != null) {
              firstChild = anchor = (TreeElement)ModificationUtil.ReplaceChild(anchor, param);
              result = anchor;
            }
            else {
              firstChild = GetNextFilteredChild(anchor);
              ModificationUtil.DeleteChild(anchor);
            }
          }
          else {
            // Something other than an identifier follows the dot, so param is inserted before it
            // and firstChild stays on that following child.
            if (param == null) return null;
            result = (TreeElement)ModificationUtil.AddChildBefore(anchor, param);
            firstChild = anchor;
          }
        }
        else {
          return null;
        }
      }
      return (IVBIdentifierNode)result;
    }

    /// <summary>
    /// Sets the type argument list that follows the identifier. The walk takes an optional
    /// qualifier, then a dot, then an identifier, each as the new position, and returns null with
    /// no edit when the dot or identifier is missing. With [., b] and T the list is appended to
    /// give [., b, T]; an existing list is replaced, or deleted when null is passed, and any other
    /// child after the identifier gets T inserted before it.
    /// </summary>
    public virtual ITypeArgumentListNode SetTypeArgumentList(ITypeArgumentListNode param) {
      TreeElement firstChild = null;
      TreeElement anchor = GetNextFilteredChild(firstChild);
      TreeElement result = null;
      using (WriteLockCookie.Create(this.IsPhysical())) {
        anchor = GetNextFilteredChild(firstChild);
        if (anchor.type == TokenType.DOT || anchor.type == ElementType.ADDRESS_OF_EXPRESSION || anchor.type == ElementType.ARRAY_CREATION_EXPRESSION || anchor.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || anchor.type == ElementType.CAST_EXPRESSION || anchor.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || anchor.type == ElementType.GET_TYPE_EXPRESSION || anchor.type == ElementType.INDEX_EXPRESSION || anchor.type == ElementType.INSTANCE_EXPRESSION || anchor.type == ElementType.LITERAL_EXPRESSION || anchor.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || anchor.type == ElementType.OBJECT_CREATION_EXPRESSION || anchor.type == ElementType.PARENTHESIZED_EXPRESSION || anchor.type == ElementType.REFERENCE_EXPRESSION) {
          anchor = GetNextFilteredChild(firstChild);
          if (anchor != null && (anchor.type == ElementType.ADDRESS_OF_EXPRESSION || anchor.type == ElementType.ARRAY_CREATION_EXPRESSION || anchor.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || anchor.type == ElementType.CAST_EXPRESSION || anchor.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || anchor.type == ElementType.GET_TYPE_EXPRESSION || anchor.type == ElementType.INDEX_EXPRESSION || anchor.type == ElementType.INSTANCE_EXPRESSION || anchor.type == ElementType.LITERAL_EXPRESSION || anchor.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || anchor.type == ElementType.OBJECT_CREATION_EXPRESSION || anchor.type == ElementType.PARENTHESIZED_EXPRESSION || anchor.type == ElementType.REFERENCE_EXPRESSION)) {
            anchor = GetNextFilteredChild(firstChild);
            if (anchor == null) return (ITypeArgumentListNode)result;
            if (anchor.type == ElementType.OBJECT_CREATION_EXPRESSION || anchor.type == ElementType.REFERENCE_EXPRESSION || anchor.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || anchor.type == ElementType.CAST_EXPRESSION || anchor.type == ElementType.INDEX_EXPRESSION || anchor.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || anchor.type == ElementType.GET_TYPE_EXPRESSION || anchor.type == ElementType.PARENTHESIZED_EXPRESSION || anchor.type == ElementType.INSTANCE_EXPRESSION || anchor.type == ElementType.ARRAY_CREATION_EXPRESSION || anchor.type == ElementType.LITERAL_EXPRESSION || anchor.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || anchor.type == ElementType.ADDRESS_OF_EXPRESSION) {
              firstChild = anchor;
            }
            else {
              return (ITypeArgumentListNode)result;
            }
          }
          anchor = GetNextFilteredChild(firstChild);
          if (anchor == null) return (ITypeArgumentListNode)result;
          if (anchor.type == TokenType.DOT) {
            firstChild = anchor;
          }
          else {
            return (ITypeArgumentListNode)result;
          }
          // The identifier is the last required prefix step; [A, .] with no name returns null
          // rather than attaching a list after the dot.
          anchor = GetNextFilteredChild(firstChild);
          if (anchor == null) return (ITypeArgumentListNode)result;
          if (anchor.type == ElementType.V_B_IDENTIFIER) {
            firstChild = anchor;
          }
          else {
            return (ITypeArgumentListNode)result;
          }
        }
        else {
          return null;
        }
        // The slot lookup runs after the prefix walk, still inside the lock scope, with firstChild
        // on the identifier.
        anchor = GetNextFilteredChild(firstChild);
        if (anchor == null) {
          if (param == null) return null;
          firstChild = anchor = (TreeElement)ModificationUtil.AddChildAfter(this, firstChild, param);
          result = anchor;
        }
        else if (anchor.type == ElementType.TYPE_ARGUMENT_LIST) {
          if (param != null) {
            firstChild = anchor = (TreeElement)ModificationUtil.ReplaceChild(anchor, param);
            result = anchor;
          }
          else {
            firstChild = GetNextFilteredChild(anchor);
            ModificationUtil.DeleteChild(anchor);
          }
        }
        else {
          // Any other child after the identifier: null has nothing to remove, otherwise param goes
          // before that child.
          if (param == null) return null;
          result = (TreeElement)ModificationUtil.AddChildBefore(anchor, param);
          firstChild = anchor;
        }
      }
      return (ITypeArgumentListNode)result;
    }

    /// <summary>
    /// Returns a fixed label naming the interface, whatever the children or source text are.
    /// </summary>
    public override string ToString() {
      return "IReferenceExpression";
    }
  }
}
