/*
 * Defines a tree node for a bound written as a first expression, a To keyword and a second
 * expression, in that order. GetChildRole walks the filtered children from the front and gives out
 * roles 101, 102 and 103 by position and type. The Bound1, ToKeyword and Bound2 properties find
 * children through those roles, so they only see what that walk accepts. SetBound1 and SetBound2
 * edit the children under a write lock. They walk the same sequence to find where a bound belongs,
 * then insert, replace or delete nodes; SetBound2 also adds or removes the To keyword together
 * with the second expression.
 */
namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
  using JetBrains.MelbeTra.VB.Psi;
  using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
  using JetBrains.MelbeTra.Shell;
  using JetBrains.MelbeTra.VB;
  using JetBrains.MelbeTra.VB.Psi;
  #pragma warning disable 1591
  
  
  /// <summary>
  /// Composite node created with element type ARRAY_BOUND; TreeNodeVisitor instances reach it
  /// through VisitArrayBoundNode.
  /// </summary>
  internal class ArrayBoundStub : VBCompositeElement, IArrayBoundNode {
    
    /// <summary>
    /// Role numbers for the first expression, To and the second expression. GetChildRole and the
    /// properties use the literal values 101, 102 and 103 rather than these constants, so changing
    /// a constant alone does not change behaviour.
    /// </summary>
    public const short BOUND1 = 101;
    
    public const short TO_KEYWORD = 102;
    
    public const short BOUND2 = 103;
    
    internal ArrayBoundStub() : 
            base(ElementType.ARRAY_BOUND) {
    }
    
    public override void Accept(TreeNodeVisitor visitor) {
      visitor.VisitArrayBoundNode(this);
    }
    
    /// <summary>
    /// Finds a child's role by walking the expected sequence expression, To, expression and
    /// returning the role of the slot where the child turns up. For children 0, To, n and child n,
    /// the walk passes 0 (not n), then To (not n), then finds n right after To and returns 103. Any
    /// child not met along that path gets 0.
    /// </summary>
    public override short GetChildRole(TreeElement child) {
      // A To token gets role 102 before any other check, so this holds even for a To token whose
      // parent is another node or that sits out of place.
      if ((child.type == TokenType.TO_KEYWORD)) {
        return 102;
      }
      // GetNextFilteredChild(null) yields the first child the filter keeps; in an empty node every
      // non-To child gets role 0.
      TreeElement firstChild = this.GetNextFilteredChild(null);
      if ((firstChild == null)) {
        return 0;
      }
      if ((child.parent != this)) {
        return 0;
      }
      // The first child must be one of these expression kinds. If it is anything else, for example
      // a To with no expression before it, neither role 101 nor role 103 is handed out, even when
      // an expression follows the To.
      if (((firstChild.type == ElementType.ADDITIVE_EXPRESSION) 
                  || (firstChild.type == ElementType.ADDRESS_OF_EXPRESSION) 
                  || (firstChild.type == ElementType.ARRAY_CREATION_EXPRESSION) 
                  || (firstChild.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION) 
                  || (firstChild.type == ElementType.CAST_EXPRESSION) 
                  || (firstChild.type == ElementType.CONCATENATION_EXPRESSION) 
                  || (firstChild.type == ElementType.DICTIONARY_ACCESS_EXPRESSION) 
                  || (firstChild.type == ElementType.EXPONENTIATION_EXPRESSION) 
                  || (firstChild.type == ElementType.GET_TYPE_EXPRESSION) 
                  || (firstChild.type == ElementType.INDEX_EXPRESSION) 
                  || (firstChild.type == ElementType.INSTANCE_EXPRESSION) 
                  || (firstChild.type == ElementType.INTEGER_DIVISION_EXPRESSION) 
                  || (firstChild.type == ElementType.IS_EXPRESSION) 
                  || (firstChild.type == ElementType.IS_NOT_EXPRESSION) 
                  || (firstChild.type == ElementType.LIKE_EXPRESSION) 
                  || (firstChild.type == ElementType.LITERAL_EXPRESSION) 
                  || (firstChild.type == ElementType.LOGICAL_AND_EXPRESSION) 
                  || (firstChild.type == ElementType.LOGICAL_NOT_EXPRESSION) 
                  || (firstChild.type == ElementType.LOGICAL_OR_EXPRESSION) 
                  || (firstChild.type == ElementType.LOGICAL_XOR_EXPRESSION) 
                  || (firstChild.type == ElementType.MODULUS_EXPRESSION) 
                  || (firstChild.type == ElementType.MULTIPLICATIVE_EXPRESSION) 
                  || (firstChild.type == ElementType.NAMESPACE_PREFIX_EXPRESSION) 
                  || (firstChild.type == ElementType.OBJECT_CREATION_EXPRESSION) 
                  || (firstChild.type == ElementType.PARENTHESIZED_EXPRESSION) 
                  || (firstChild.type == ElementType.REFERENCE_EXPRESSION) 
                  || (firstChild.type == ElementType.RELATIONAL_EXPRESSION) 
                  || (firstChild.type == ElementType.SHIFT_EXPRESSION) 
                  || (firstChild.type == ElementType.TYPE_OF_IS_EXPRESSION) 
                  || (firstChild.type == ElementType.UNARY_NEGATION_EXPRESSION))) {
        if ((firstChild == child)) {
          return 101;
        }
        // Steps past the first expression to where To should be; a lone expression with nothing
        // after it leaves any other child at 0.
        firstChild = this.GetNextFilteredChild(firstChild);
        if ((firstChild == null)) {
          return 0;
        }
      }
      else {
        return 0;
      }
      // If the second child is not To, the walk ends with 0, so in a node holding two expressions
      // side by side the second one gets no role.
      if ((firstChild.type == TokenType.TO_KEYWORD)) {
        if ((firstChild.type == TokenType.TO_KEYWORD)) {
          if ((firstChild == child)) {
            return 102;
          }
        }
        firstChild = this.GetNextFilteredChild(firstChild);
        if ((firstChild == null)) {
          return 0;
        }
        // Only the child directly after To, and only when it is one of these expression kinds,
        // gets 103; any later child falls through to 0.
        if (((firstChild.type == ElementType.ADDITIVE_EXPRESSION) 
                    || (firstChild.type == ElementType.ADDRESS_OF_EXPRESSION) 
                    || (firstChild.type == ElementType.ARRAY_CREATION_EXPRESSION) 
                    || (firstChild.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION) 
                    || (firstChild.type == ElementType.CAST_EXPRESSION) 
                    || (firstChild.type == ElementType.CONCATENATION_EXPRESSION) 
                    || (firstChild.type == ElementType.DICTIONARY_ACCESS_EXPRESSION) 
                    || (firstChild.type == ElementType.EXPONENTIATION_EXPRESSION) 
                    || (firstChild.type == ElementType.GET_TYPE_EXPRESSION) 
                    || (firstChild.type == ElementType.INDEX_EXPRESSION) 
                    || (firstChild.type == ElementType.INSTANCE_EXPRESSION) 
                    || (firstChild.type == ElementType.INTEGER_DIVISION_EXPRESSION) 
                    || (firstChild.type == ElementType.IS_EXPRESSION) 
                    || (firstChild.type == ElementType.IS_NOT_EXPRESSION) 
                    || (firstChild.type == ElementType.LIKE_EXPRESSION) 
                    || (firstChild.type == ElementType.LITERAL_EXPRESSION) 
                    || (firstChild.type == ElementType.LOGICAL_AND_EXPRESSION) 
                    || (firstChild.type == ElementType.LOGICAL_NOT_EXPRESSION) 
                    || (firstChild.type == ElementType.LOGICAL_OR_EXPRESSION) 
                    || (firstChild.type == ElementType.LOGICAL_XOR_EXPRESSION) 
                    || (firstChild.type == ElementType.MODULUS_EXPRESSION) 
                    || (firstChild.type == ElementType.MULTIPLICATIVE_EXPRESSION) 
                    || (firstChild.type == ElementType.NAMESPACE_PREFIX_EXPRESSION) 
                    || (firstChild.type == ElementType.OBJECT_CREATION_EXPRESSION) 
                    || (firstChild.type == ElementType.PARENTHESIZED_EXPRESSION) 
                    || (firstChild.type == ElementType.REFERENCE_EXPRESSION) 
                    || (firstChild.type == ElementType.RELATIONAL_EXPRESSION) 
                    || (firstChild.type == ElementType.SHIFT_EXPRESSION) 
                    || (firstChild.type == ElementType.TYPE_OF_IS_EXPRESSION) 
                    || (firstChild.type == ElementType.UNARY_NEGATION_EXPRESSION))) {
          if ((firstChild == child)) {
            return 103;
          }
        }
      }
      return 0;
    }
    
    /// <summary>
    /// These lookups depend entirely on GetChildRole: for a node holding just the expression 5,
    /// Bound1 is that expression and no child has role 102 or 103.
    /// </summary>
    public IExpressionNode Bound1 {
      get {
        return ((IExpressionNode)(this.FindChildByRole(((short)(101)))));
      }
    }
    
    public IExpressionNode Bound2 {
      get {
        return ((IExpressionNode)(this.FindChildByRole(((short)(103)))));
      }
    }
    
    public JetBrains.MelbeTra.Psi.ITokenNode ToKeyword {
      get {
        return ((JetBrains.MelbeTra.Psi.ITokenNode)(this.FindChildByRole(((short)(102)))));
      }
    }
    
    /// <summary>
    /// Sets, replaces or removes the first expression. It looks only at the first filtered child
    /// and returns the node now in the tree, or null when param is null.
    /// </summary>
    public virtual IExpressionNode SetBound1(IExpressionNode param) {
      // The using block disposes the write-lock cookie on every return path, including the early
      // null returns.
      using (WriteLockCookie.Create(this.IsPhysical())) {
        TreeElement anchor = null;
        TreeElement firstChild = this.GetNextFilteredChild(anchor);
        TreeElement result = null;
        firstChild = this.GetNextFilteredChild(anchor);
        // Empty node: a null argument has nothing to remove; otherwise the expression becomes the
        // first child, added after a null anchor.
        if ((firstChild == null)) {
          if ((param == null)) {
            return null;
          }
          else {
            result = anchor = ((TreeElement)(ModificationUtil.AddChildAfter(this, anchor, param)));
          }
        }
        else {
          // An expression in first place is the current first bound. It is replaced by param, or
          // deleted when param is null; the To and second expression stay where they are, so 0 To
          // 9 becomes To 9.
          if (((firstChild.type == ElementType.ADDITIVE_EXPRESSION) 
                      || (firstChild.type == ElementType.ADDRESS_OF_EXPRESSION) 
                      || (firstChild.type == ElementType.ARRAY_CREATION_EXPRESSION) 
                      || (firstChild.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION) 
                      || (firstChild.type == ElementType.CAST_EXPRESSION) 
                      || (firstChild.type == ElementType.CONCATENATION_EXPRESSION) 
                      || (firstChild.type == ElementType.DICTIONARY_ACCESS_EXPRESSION) 
                      || (firstChild.type == ElementType.EXPONENTIATION_EXPRESSION) 
                      || (firstChild.type == ElementType.GET_TYPE_EXPRESSION) 
                      || (firstChild.type == ElementType.INDEX_EXPRESSION) 
                      || (firstChild.type == ElementType.INSTANCE_EXPRESSION) 
                      || (firstChild.type == ElementType.INTEGER_DIVISION_EXPRESSION) 
                      || (firstChild.type == ElementType.IS_EXPRESSION) 
                      || (firstChild.type == ElementType.IS_NOT_EXPRESSION) 
                      || (firstChild.type == ElementType.LIKE_EXPRESSION) 
                      || (firstChild.type == ElementType.LITERAL_EXPRESSION) 
                      || (firstChild.type == ElementType.LOGICAL_AND_EXPRESSION) 
                      || (firstChild.type == ElementType.LOGICAL_NOT_EXPRESSION) 
                      || (firstChild.type == ElementType.LOGICAL_OR_EXPRESSION) 
                      || (firstChild.type == ElementType.LOGICAL_XOR_EXPRESSION) 
                      || (firstChild.type == ElementType.MODULUS_EXPRESSION) 
                      || (firstChild.type == ElementType.MULTIPLICATIVE_EXPRESSION) 
                      || (firstChild.type == ElementType.NAMESPACE_PREFIX_EXPRESSION) 
                      || (firstChild.type == ElementType.OBJECT_CREATION_EXPRESSION) 
                      || (firstChild.type == ElementType.PARENTHESIZED_EXPRESSION) 
                      || (firstChild.type == ElementType.REFERENCE_EXPRESSION) 
                      || (firstChild.type == ElementType.RELATIONAL_EXPRESSION) 
                      || (firstChild.type == ElementType.SHIFT_EXPRESSION) 
                      || (firstChild.type == ElementType.TYPE_OF_IS_EXPRESSION) 
                      || (firstChild.type == ElementType.UNARY_NEGATION_EXPRESSION))) {
            if ((param != null)) {
              result = anchor = ((TreeElement)(ModificationUtil.ReplaceChild(firstChild, param)));
            }
            else {
              anchor = this.GetNextFilteredChild(firstChild);
              ModificationUtil.DeleteChild(firstChild);
            }
          }
          else {
            // Any other first child, such as a To with no expression before it, means the first
            // slot is empty. The new expression goes in front of that child, so To 9 becomes x To
            // 9, and a null argument changes nothing.
            if ((param == null)) {
              return null;
            }
            else {
              result = ((TreeElement)(ModificationUtil.AddChildBefore(firstChild, param)));
              anchor = firstChild;
            }
          }
        }
        // result is still null after a deletion, so callers get null both for a removal and for a
        // null argument.
        return ((IExpressionNode)(result));
      }
    }
    
    /// <summary>
    /// Sets, replaces or removes the second expression, together with the To keyword that must come
    /// before it. The method first finds the first expression and works only after it. Setting adds
    /// a missing To; clearing deletes the To and then the expression after it.
    /// </summary>
    public virtual IExpressionNode SetBound2(IExpressionNode param) {
      using (WriteLockCookie.Create(this.IsPhysical())) {
        TreeElement anchor = null;
        TreeElement firstChild = this.GetNextFilteredChild(anchor);
        TreeElement result = null;
        firstChild = this.GetNextFilteredChild(anchor);
        // Without any child there is no first expression to anchor on, so the method returns null
        // and changes nothing, whatever param is.
        if ((firstChild == null)) {
          return ((IExpressionNode)(result));
        }
        if (((firstChild.type == ElementType.ADDITIVE_EXPRESSION) 
                    || (firstChild.type == ElementType.ADDRESS_OF_EXPRESSION) 
                    || (firstChild.type == ElementType.ARRAY_CREATION_EXPRESSION) 
                    || (firstChild.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION) 
                    || (firstChild.type == ElementType.CAST_EXPRESSION) 
                    || (firstChild.type == ElementType.CONCATENATION_EXPRESSION) 
                    || (firstChild.type == ElementType.DICTIONARY_ACCESS_EXPRESSION) 
                    || (firstChild.type == ElementType.EXPONENTIATION_EXPRESSION) 
                    || (firstChild.type == ElementType.GET_TYPE_EXPRESSION) 
                    || (firstChild.type == ElementType.INDEX_EXPRESSION) 
                    || (firstChild.type == ElementType.INSTANCE_EXPRESSION) 
                    || (firstChild.type == ElementType.INTEGER_DIVISION_EXPRESSION) 
                    || (firstChild.type == ElementType.IS_EXPRESSION) 
                    || (firstChild.type == ElementType.IS_NOT_EXPRESSION) 
                    || (firstChild.type == ElementType.LIKE_EXPRESSION) 
                    || (firstChild.type == ElementType.LITERAL_EXPRESSION) 
                    || (firstChild.type == ElementType.LOGICAL_AND_EXPRESSION) 
                    || (firstChild.type == ElementType.LOGICAL_NOT_EXPRESSION) 
                    || (firstChild.type == ElementType.LOGICAL_OR_EXPRESSION) 
                    || (firstChild.type == ElementType.LOGICAL_XOR_EXPRESSION) 
                    || (firstChild.type == ElementType.MODULUS_EXPRESSION) 
                    || (firstChild.type == ElementType.MULTIPLICATIVE_EXPRESSION) 
                    || (firstChild.type == ElementType.NAMESPACE_PREFIX_EXPRESSION) 
                    || (firstChild.type == ElementType.OBJECT_CREATION_EXPRESSION) 
                    || (firstChild.type == ElementType.PARENTHESIZED_EXPRESSION) 
                    || (firstChild.type == ElementType.REFERENCE_EXPRESSION) 
                    || (firstChild.type == ElementType.RELATIONAL_EXPRESSION) 
                    || (firstChild.type == ElementType.SHIFT_EXPRESSION) 
                    || (firstChild.type == ElementType.TYPE_OF_IS_EXPRESSION) 
                    || (firstChild.type == ElementType.UNARY_NEGATION_EXPRESSION))) {
          // The first expression becomes the anchor after which the To keyword and the second
          // expression are placed.
          anchor = firstChild;
        }
        else {
          // A first child that is not an expression also leaves the node unchanged and returns
          // null, because the role walk would give no roles to anything after it.
          return ((IExpressionNode)(result));
        }
        firstChild = this.GetNextFilteredChild(anchor);
        if ((firstChild == null)) {
          // When Bound1 is the last child, a To keyword is appended after it, and the new bound
          // then goes after To, so GetChildRole gives it role 103.
          if ((param == null)) {
            return null;
          }
          // result holds the new To token only briefly. Nothing follows a freshly appended To, so
          // the insertion after it overwrites result with the new expression: 0 becomes 0 To x,
          // and x is returned.
          result = anchor = ((TreeElement)(ModificationUtil.AddChildAfter(this, anchor, TreeElementFactory.CreateLeafElement(TokenType.TO_KEYWORD))));
        }
        else {
          // An existing To becomes the anchor when setting. When clearing, it is deleted first and
          // the anchor stays on the first expression.
          if ((firstChild.type == TokenType.TO_KEYWORD)) {
            if ((param != null)) {
              anchor = firstChild;
            }
            else {
              // Deleting To first means the next child after the first expression is the old
              // second bound, which the following step deletes, so clearing turns 0 To 9 into 0.
              ModificationUtil.DeleteChild(firstChild);
            }
          }
          else {
            // Any other token after Bound1 stops the setter, and the node is left as it was.
            return ((IExpressionNode)(result));
          }
        }
        // The anchor is now To, or for a null argument Bound1 with To already deleted, so the next
        // child is where the upper bound belongs.
        firstChild = this.GetNextFilteredChild(anchor);
        // Nothing after the anchor: append the new expression, or return null when clearing.
        if ((firstChild == null)) {
          if ((param == null)) {
            return null;
          }
          else {
            result = anchor = ((TreeElement)(ModificationUtil.AddChildAfter(this, anchor, param)));
          }
        }
        else {
          // An expression here is the current second bound: it is replaced by param, or deleted
          // when param is null.
          if (((firstChild.type == ElementType.ADDITIVE_EXPRESSION) 
                      || (firstChild.type == ElementType.ADDRESS_OF_EXPRESSION) 
                      || (firstChild.type == ElementType.ARRAY_CREATION_EXPRESSION) 
                      || (firstChild.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION) 
                      || (firstChild.type == ElementType.CAST_EXPRESSION) 
                      || (firstChild.type == ElementType.CONCATENATION_EXPRESSION) 
                      || (firstChild.type == ElementType.DICTIONARY_ACCESS_EXPRESSION) 
                      || (firstChild.type == ElementType.EXPONENTIATION_EXPRESSION) 
                      || (firstChild.type == ElementType.GET_TYPE_EXPRESSION) 
                      || (firstChild.type == ElementType.INDEX_EXPRESSION) 
                      || (firstChild.type == ElementType.INSTANCE_EXPRESSION) 
                      || (firstChild.type == ElementType.INTEGER_DIVISION_EXPRESSION) 
                      || (firstChild.type == ElementType.IS_EXPRESSION) 
                      || (firstChild.type == ElementType.IS_NOT_EXPRESSION) 
                      || (firstChild.type == ElementType.LIKE_EXPRESSION) 
                      || (firstChild.type == ElementType.LITERAL_EXPRESSION) 
                      || (firstChild.type == ElementType.LOGICAL_AND_EXPRESSION) 
                      || (firstChild.type == ElementType.LOGICAL_NOT_EXPRESSION) 
                      || (firstChild.type == ElementType.LOGICAL_OR_EXPRESSION) 
                      || (firstChild.type == ElementType.LOGICAL_XOR_EXPRESSION) 
                      || (firstChild.type == ElementType.MODULUS_EXPRESSION) 
                      || (firstChild.type == ElementType.MULTIPLICATIVE_EXPRESSION) 
                      || (firstChild.type == ElementType.NAMESPACE_PREFIX_EXPRESSION) 
                      || (firstChild.type == ElementType.OBJECT_CREATION_EXPRESSION) 
                      || (firstChild.type == ElementType.PARENTHESIZED_EXPRESSION) 
                      || (firstChild.type == ElementType.REFERENCE_EXPRESSION) 
                      || (firstChild.type == ElementType.RELATIONAL_EXPRESSION) 
                      || (firstChild.type == ElementType.SHIFT_EXPRESSION) 
                      || (firstChild.type == ElementType.TYPE_OF_IS_EXPRESSION) 
                      || (firstChild.type == ElementType.UNARY_NEGATION_EXPRESSION))) {
            if ((param != null)) {
              result = anchor = ((TreeElement)(ModificationUtil.ReplaceChild(firstChild, param)));
            }
            else {
              anchor = this.GetNextFilteredChild(firstChild);
              ModificationUtil.DeleteChild(firstChild);
            }
          }
          else {
            // A non-expression after the anchor means the second slot is empty. The new expression
            // goes in front of that child so that it sits directly after To; a null argument
            // returns null.
            if ((param == null)) {
              return null;
            }
            else {
              result = ((TreeElement)(ModificationUtil.AddChildBefore(firstChild, param)));
              anchor = firstChild;
            }
          }
        }
        // As in SetBound1, this is the inserted or replacing node, or null after a removal or when
        // no change was possible.
        return ((IExpressionNode)(result));
      }
    }
    
    /// <summary>
    /// Fixed text, independent of the node's children.
    /// </summary>
    public override string ToString() {
      return "IArrayBound";
    }
  }
}
#pragma warning restore 1591
