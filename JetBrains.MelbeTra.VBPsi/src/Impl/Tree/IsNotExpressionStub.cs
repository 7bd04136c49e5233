/*
 * Models a VB IsNot comparison as a syntax tree node whose children are expected in the order left
 * operand, IsNot keyword, right operand. GetChildRole walks the children in that order and tags
 * each one with one of three role numbers. The getters find a child by its role, and the setters
 * walk the same sequence under a write lock to replace, delete or insert an operand through
 * ModificationUtil. Every method repeats one list of accepted expression kinds, so a kind accepted
 * by the role walk but not by a setter, or the reverse, would make them disagree about which child
 * is an operand.
 */
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
using JetBrains.MelbeTra.Shell;

namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree {
  
  /// <summary>
  /// The constructor fixes the node kind to IS_NOT_EXPRESSION. The node serves both the element
  /// interface and the node interface, so each operand has a getter and a setter in both forms.
  /// </summary>
  internal class IsNotExpressionStub: VBBinaryExpressionBase, IIsNotExpressionNode, IIsNotExpression {
    /// <summary>
    /// Role numbers are returned by GetChildRole and passed to FindChildByRole; 23 marks the left
    /// operand. A child that fits none of the three slots gets role 0.
    /// </summary>
    public const short VB_OP1 = 23;
    /// <summary>
    /// Role of the IsNot keyword token.
    /// </summary>
    public const short VB_OP_SIGN = 24;
    /// <summary>
    /// Role of the right operand, the expression that follows the keyword.
    /// </summary>
    public const short VB_OP2 = 25;
    
    // constructor
    internal IsNotExpressionStub() : base(ElementType.IS_NOT_EXPRESSION) {}
    
    // common
    public override void Accept(ElementVisitor visitor) {
      // Double dispatch: the element-level visitor receives this node through its IsNot-specific
      // callback, so visitors need no type test.
      visitor.VisitIsNotExpression(this);
    }
    public override void Accept(TreeNodeVisitor visitor) {
      // The same dispatch for the tree-node visitor, which is handed the node-level interface.
      visitor.VisitIsNotExpressionNode(this);
    }
    
    // structure navigation
    public override short GetChildRole(TreeElement child) {
      // A keyword token gets the sign role at once, before the walk below and before the parent
      // check, so any ISNOT_KEYWORD passed in is reported as the sign.
      if (child.type == TokenType.ISNOT_KEYWORD) return VB_OP_SIGN;
      // Starts the walk at the first child that GetNextFilteredChild yields; passing null asks for
      // the first one. An empty node gives role 0 on the next line.
      TreeElement childBefore = GetNextFilteredChild(null);
      if (childBefore == null) return 0;
      // A child that belongs to another node has no role here.
      if (child.parent != this) return 0;
      // Slot one must be one of the accepted expression kinds. Anything else, for example a tree
      // that starts with the keyword, stops the walk with role 0, so no later child can get a role
      // either.
      if (childBefore.type == ElementType.ADDITIVE_EXPRESSION || childBefore.type == ElementType.ADDRESS_OF_EXPRESSION
      || childBefore.type == ElementType.ARRAY_CREATION_EXPRESSION || childBefore.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION
      || childBefore.type == ElementType.CAST_EXPRESSION || childBefore.type == ElementType.CONCATENATION_EXPRESSION
      || childBefore.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || childBefore.type == ElementType.EXPONENTIATION_EXPRESSION
      || childBefore.type == ElementType.GET_TYPE_EXPRESSION || childBefore.type == ElementType.INDEX_EXPRESSION
      || childBefore.type == ElementType.INSTANCE_EXPRESSION || childBefore.type == ElementType.INTEGER_DIVISION_EXPRESSION
      || childBefore.type == ElementType.IS_EXPRESSION || childBefore.type == ElementType.IS_NOT_EXPRESSION
      || childBefore.type == ElementType.LIKE_EXPRESSION || childBefore.type == ElementType.LITERAL_EXPRESSION
      || childBefore.type == ElementType.LOGICAL_AND_EXPRESSION || childBefore.type == ElementType.LOGICAL_NOT_EXPRESSION
      || childBefore.type == ElementType.LOGICAL_OR_EXPRESSION || childBefore.type == ElementType.LOGICAL_XOR_EXPRESSION
      || childBefore.type == ElementType.MODULUS_EXPRESSION || childBefore.type == ElementType.MULTIPLICATIVE_EXPRESSION
      || childBefore.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || childBefore.type == ElementType.OBJECT_CREATION_EXPRESSION
      || childBefore.type == ElementType.PARENTHESIZED_EXPRESSION || childBefore.type == ElementType.REFERENCE_EXPRESSION
      || childBefore.type == ElementType.RELATIONAL_EXPRESSION || childBefore.type == ElementType.SHIFT_EXPRESSION
      || childBefore.type == ElementType.TYPE_OF_IS_EXPRESSION || childBefore.type == ElementType.UNARY_NEGATION_EXPRESSION
      ) {
        // Example: for children a, IsNot, b, where a is a REFERENCE_EXPRESSION, asking about a
        // stops here with 23; asking about b moves on past a.
        if (childBefore == child) return VB_OP1;
        // Advances to slot two. A tree holding only the left operand ends here with 0.
        childBefore = GetNextFilteredChild(childBefore);
        if (childBefore == null) return 0;
      }
      else return 0;
      // Slot two must be the keyword; if the left operand is followed by anything else, the walk
      // gives 0 for all later children.
      if (childBefore.type == TokenType.ISNOT_KEYWORD) {
        // A keyword child has already returned at the top of the method, so this match adds no new
        // case.
        if (childBefore == child) return VB_OP_SIGN;
        // Advances to slot three, the right operand.
        childBefore = GetNextFilteredChild(childBefore);
        if (childBefore == null) return 0;
      }
      else return 0;
      // Continuing the example, b is a REFERENCE_EXPRESSION in slot three, so it matches and
      // returns 25.
      if (childBefore.type == ElementType.ADDITIVE_EXPRESSION || childBefore.type == ElementType.ADDRESS_OF_EXPRESSION
      || childBefore.type == ElementType.ARRAY_CREATION_EXPRESSION || childBefore.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION
      || childBefore.type == ElementType.CAST_EXPRESSION || childBefore.type == ElementType.CONCATENATION_EXPRESSION
      || childBefore.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || childBefore.type == ElementType.EXPONENTIATION_EXPRESSION
      || childBefore.type == ElementType.GET_TYPE_EXPRESSION || childBefore.type == ElementType.INDEX_EXPRESSION
      || childBefore.type == ElementType.INSTANCE_EXPRESSION || childBefore.type == ElementType.INTEGER_DIVISION_EXPRESSION
      || childBefore.type == ElementType.IS_EXPRESSION || childBefore.type == ElementType.IS_NOT_EXPRESSION
      || childBefore.type == ElementType.LIKE_EXPRESSION || childBefore.type == ElementType.LITERAL_EXPRESSION
      || childBefore.type == ElementType.LOGICAL_AND_EXPRESSION || childBefore.type == ElementType.LOGICAL_NOT_EXPRESSION
      || childBefore.type == ElementType.LOGICAL_OR_EXPRESSION || childBefore.type == ElementType.LOGICAL_XOR_EXPRESSION
      || childBefore.type == ElementType.MODULUS_EXPRESSION || childBefore.type == ElementType.MULTIPLICATIVE_EXPRESSION
      || childBefore.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || childBefore.type == ElementType.OBJECT_CREATION_EXPRESSION
      || childBefore.type == ElementType.PARENTHESIZED_EXPRESSION || childBefore.type == ElementType.REFERENCE_EXPRESSION
      || childBefore.type == ElementType.RELATIONAL_EXPRESSION || childBefore.type == ElementType.SHIFT_EXPRESSION
      || childBefore.type == ElementType.TYPE_OF_IS_EXPRESSION || childBefore.type == ElementType.UNARY_NEGATION_EXPRESSION
      ) {
        if (childBefore == child) return VB_OP2;
        // Any child after the right operand, or a child not found in the three slots, falls
        // through to the final 0.
        childBefore = GetNextFilteredChild(childBefore);
        if (childBefore == null) return 0;
      }
      else return 0;
      // Role 0 means the child has no named role in this node.
      return 0;
    }
    
    // model
    public IExpression LeftExpr {
      // Looks up the left operand by role 23; the cast gives the element-level view.
      get { return (IExpression) FindChildByRole(VB_OP1);
      }
    }
    
    public IExpressionNode LeftExprNode {
      // The same child as LeftExpr, seen as a tree node.
      get { return (IExpressionNode) FindChildByRole(VB_OP1);
      }
    }
    
    public ITokenNode OpSign {
      // The IsNot keyword, found by the sign role.
      get { return (ITokenNode) FindChildByRole(VB_OP_SIGN);
      }
    }
    
    public IExpression RightExpr {
      // The right operand, role 25. It is found only when the left operand and keyword sit before
      // it in the expected order, as GetChildRole requires.
      get { return (IExpression) FindChildByRole(VB_OP2);
      }
    }
    
    public IExpressionNode RightExprNode {
      // Node view of RightExpr.
      get { return (IExpressionNode) FindChildByRole(VB_OP2);
      }
    }
    
    /// <summary>
    /// Sets, replaces or removes the left operand, returning the inserted element, or null when
    /// param is null. There are three cases, decided by the first child. With no children, param
    /// becomes the only child. If the first child is an accepted expression, param replaces it, or
    /// it is deleted when param is null. If it is anything else, such as the keyword, param is
    /// inserted before it.
    /// </summary>
    public virtual IExpression SetLeftExpr(IExpression param) {
      // The cookie, created with the node's IsPhysical flag, is held for the whole edit and
      // released by the using block on every return path.
      using (WriteLockCookie.Create(IsPhysical())) {
        // Null means "before the first child": it is both the starting point of the walk and the
        // insertion point passed to AddChildAfter.
        TreeElement toDeleteAfter = null;
        TreeElement anchor = GetNextFilteredChild(toDeleteAfter);
        // Stays null when nothing is inserted, which is what the method returns after a deletion.
        TreeElement newElement = null;
        
        // The anchor is the first child; the left slot is the first slot, so no earlier child is
        // skipped.
        anchor = GetNextFilteredChild(toDeleteAfter);
        if (anchor == null) {
          // Clearing an operand that is not there leaves the tree untouched.
          if (param == null) return null;
          // With toDeleteAfter still null, param is added as the first child of this node.
          // Example: an empty node given x ends with x as its left operand, and x is returned.
          newElement = toDeleteAfter = (TreeElement) ModificationUtil.AddChildAfter(this, toDeleteAfter, param);
        }
        
        else if (anchor.type == ElementType.ADDITIVE_EXPRESSION || anchor.type == ElementType.ADDRESS_OF_EXPRESSION
        || anchor.type == ElementType.ARRAY_CREATION_EXPRESSION || anchor.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION
        || anchor.type == ElementType.CAST_EXPRESSION || anchor.type == ElementType.CONCATENATION_EXPRESSION
        || anchor.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || anchor.type == ElementType.EXPONENTIATION_EXPRESSION
        || anchor.type == ElementType.GET_TYPE_EXPRESSION || anchor.type == ElementType.INDEX_EXPRESSION
        || anchor.type == ElementType.INSTANCE_EXPRESSION || anchor.type == ElementType.INTEGER_DIVISION_EXPRESSION
        || anchor.type == ElementType.IS_EXPRESSION || anchor.type == ElementType.IS_NOT_EXPRESSION
        || anchor.type == ElementType.LIKE_EXPRESSION || anchor.type == ElementType.LITERAL_EXPRESSION
        || anchor.type == ElementType.LOGICAL_AND_EXPRESSION || anchor.type == ElementType.LOGICAL_NOT_EXPRESSION
        || anchor.type == ElementType.LOGICAL_OR_EXPRESSION || anchor.type == ElementType.LOGICAL_XOR_EXPRESSION
        || anchor.type == ElementType.MODULUS_EXPRESSION || anchor.type == ElementType.MULTIPLICATIVE_EXPRESSION
        || anchor.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || anchor.type == ElementType.OBJECT_CREATION_EXPRESSION
        || anchor.type == ElementType.PARENTHESIZED_EXPRESSION || anchor.type == ElementType.REFERENCE_EXPRESSION
        || anchor.type == ElementType.RELATIONAL_EXPRESSION || anchor.type == ElementType.SHIFT_EXPRESSION
        || anchor.type == ElementType.TYPE_OF_IS_EXPRESSION || anchor.type == ElementType.UNARY_NEGATION_EXPRESSION
        ) {
          // ReplaceChild puts param where the old operand was and returns the element that now
          // sits in the tree, which is what the caller gets back.
          if (param != null) {
            newElement = toDeleteAfter = (TreeElement) ModificationUtil.ReplaceChild(anchor, param);
          }
          else {
            // Records the child after the anchor, taken before the anchor is deleted. newElement
            // stays null, so the method returns null after removing the left operand.
            toDeleteAfter = GetNextFilteredChild(anchor);
            ModificationUtil.DeleteChild(anchor);
          }
        }
        
        else {
          // The first child is not an accepted expression, so the left slot counts as empty and a
          // null param changes nothing.
          if (param == null) return null;
          // Example: in a node whose children start with the keyword, param is inserted in front
          // of it, giving the left, keyword, right order.
          newElement = (TreeElement) ModificationUtil.AddChildBefore(anchor, param);
          toDeleteAfter = anchor;
        }
        // The cast applies to whatever element ModificationUtil returned; after a deletion it is
        // null.
        return (IExpression) newElement;
      }
    }
    
    /// <summary>
    /// The same three cases as SetLeftExpr, taking and returning the node-level interface.
    /// </summary>
    public virtual IExpressionNode SetLeftExprNode(IExpressionNode param) {
      // The same write lock scope as the element-level setter.
      using (WriteLockCookie.Create(IsPhysical())) {
        TreeElement toDeleteAfter = null;
        TreeElement anchor = GetNextFilteredChild(toDeleteAfter);
        TreeElement newElement = null;
        
        anchor = GetNextFilteredChild(toDeleteAfter);
        // With no children at all, param becomes the first child, or nothing happens for null.
        if (anchor == null) {
          if (param == null) return null;
          newElement = toDeleteAfter = (TreeElement) ModificationUtil.AddChildAfter(this, toDeleteAfter, param);
        }
        
        else if (anchor.type == ElementType.ADDITIVE_EXPRESSION || anchor.type == ElementType.ADDRESS_OF_EXPRESSION
        || anchor.type == ElementType.ARRAY_CREATION_EXPRESSION || anchor.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION
        || anchor.type == ElementType.CAST_EXPRESSION || anchor.type == ElementType.CONCATENATION_EXPRESSION
        || anchor.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || anchor.type == ElementType.EXPONENTIATION_EXPRESSION
        || anchor.type == ElementType.GET_TYPE_EXPRESSION || anchor.type == ElementType.INDEX_EXPRESSION
        || anchor.type == ElementType.INSTANCE_EXPRESSION || anchor.type == ElementType.INTEGER_DIVISION_EXPRESSION
        || anchor.type == ElementType.IS_EXPRESSION || anchor.type == ElementType.IS_NOT_EXPRESSION
        || anchor.type == ElementType.LIKE_EXPRESSION || anchor.type == ElementType.LITERAL_EXPRESSION
        || anchor.type == ElementType.LOGICAL_AND_EXPRESSION || anchor.type == ElementType.LOGICAL_NOT_EXPRESSION
        || anchor.type == ElementType.LOGICAL_OR_EXPRESSION || anchor.type == ElementType.LOGICAL_XOR_EXPRESSION
        || anchor.type == ElementType.MODULUS_EXPRESSION || anchor.type == ElementType.MULTIPLICATIVE_EXPRESSION
        || anchor.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || anchor.type == ElementType.OBJECT_CREATION_EXPRESSION
        || anchor.type == ElementType.PARENTHESIZED_EXPRESSION || anchor.type == ElementType.REFERENCE_EXPRESSION
        || anchor.type == ElementType.RELATIONAL_EXPRESSION || anchor.type == ElementType.SHIFT_EXPRESSION
        || anchor.type == ElementType.TYPE_OF_IS_EXPRESSION || anchor.type == ElementType.UNARY_NEGATION_EXPRESSION
        ) {
          // Replaces the existing left operand, or deletes it when param is null and returns null.
          if (param != null) {
            newElement = toDeleteAfter = (TreeElement) ModificationUtil.ReplaceChild(anchor, param);
          }
          else {
            toDeleteAfter = GetNextFilteredChild(anchor);
            ModificationUtil.DeleteChild(anchor);
          }
        }
        
        else {
          // The first child is not an accepted expression, so param goes in before it.
          if (param == null) return null;
          newElement = (TreeElement) ModificationUtil.AddChildBefore(anchor, param);
          toDeleteAfter = anchor;
        }
        // Returns the node now in the tree, or null when nothing was added.
        return (IExpressionNode) newElement;
      }
    }
    
    /// <summary>
    /// Sets, replaces or removes the right operand. It first checks that the left operand and
    /// keyword are both present in order; if not, it returns null and leaves the tree unchanged,
    /// whatever param is. Only then does it apply to slot three the same three cases that
    /// SetLeftExpr applies to slot one.
    /// </summary>
    public virtual IExpression SetRightExpr(IExpression param) {
      using (WriteLockCookie.Create(IsPhysical())) {
        TreeElement toDeleteAfter = null;
        TreeElement anchor = GetNextFilteredChild(toDeleteAfter);
        TreeElement newElement = null;
        
        anchor = GetNextFilteredChild(toDeleteAfter);
        // An empty node has no left operand, so no right operand can be placed.
        if (anchor == null) return (IExpression) newElement;
        // The first child must be an accepted expression, the same test GetChildRole uses for role
        // 23; the walk then continues after it.
        if (anchor.type == ElementType.ADDITIVE_EXPRESSION || anchor.type == ElementType.ADDRESS_OF_EXPRESSION
        || anchor.type == ElementType.ARRAY_CREATION_EXPRESSION || anchor.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION
        || anchor.type == ElementType.CAST_EXPRESSION || anchor.type == ElementType.CONCATENATION_EXPRESSION
        || anchor.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || anchor.type == ElementType.EXPONENTIATION_EXPRESSION
        || anchor.type == ElementType.GET_TYPE_EXPRESSION || anchor.type == ElementType.INDEX_EXPRESSION
        || anchor.type == ElementType.INSTANCE_EXPRESSION || anchor.type == ElementType.INTEGER_DIVISION_EXPRESSION
        || anchor.type == ElementType.IS_EXPRESSION || anchor.type == ElementType.IS_NOT_EXPRESSION
        || anchor.type == ElementType.LIKE_EXPRESSION || anchor.type == ElementType.LITERAL_EXPRESSION
        || anchor.type == ElementType.LOGICAL_AND_EXPRESSION || anchor.type == ElementType.LOGICAL_NOT_EXPRESSION
        || anchor.type == ElementType.LOGICAL_OR_EXPRESSION || anchor.type == ElementType.LOGICAL_XOR_EXPRESSION
        || anchor.type == ElementType.MODULUS_EXPRESSION || anchor.type == ElementType.MULTIPLICATIVE_EXPRESSION
        || anchor.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || anchor.type == ElementType.OBJECT_CREATION_EXPRESSION
        || anchor.type == ElementType.PARENTHESIZED_EXPRESSION || anchor.type == ElementType.REFERENCE_EXPRESSION
        || anchor.type == ElementType.RELATIONAL_EXPRESSION || anchor.type == ElementType.SHIFT_EXPRESSION
        || anchor.type == ElementType.TYPE_OF_IS_EXPRESSION || anchor.type == ElementType.UNARY_NEGATION_EXPRESSION
        ) toDeleteAfter = anchor;
        else return (IExpression) newElement;
        // The keyword must directly follow the left operand among the yielded children.
        anchor = GetNextFilteredChild(toDeleteAfter);
        if (anchor == null) return (IExpression) newElement;
        if (anchor.type == TokenType.ISNOT_KEYWORD) toDeleteAfter = anchor;
        else return (IExpression) newElement;
        
        // Slot three, after the keyword, is where the right operand belongs.
        anchor = GetNextFilteredChild(toDeleteAfter);
        if (anchor == null) {
          if (param == null) return null;
          // Example: for children a, IsNot with no right side, param is added right after the
          // keyword, giving a, IsNot, param, and the added element is returned.
          newElement = toDeleteAfter = (TreeElement) ModificationUtil.AddChildAfter(this, toDeleteAfter, param);
        }
        
        else if (anchor.type == ElementType.ADDITIVE_EXPRESSION || anchor.type == ElementType.ADDRESS_OF_EXPRESSION
        || anchor.type == ElementType.ARRAY_CREATION_EXPRESSION || anchor.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION
        || anchor.type == ElementType.CAST_EXPRESSION || anchor.type == ElementType.CONCATENATION_EXPRESSION
        || anchor.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || anchor.type == ElementType.EXPONENTIATION_EXPRESSION
        || anchor.type == ElementType.GET_TYPE_EXPRESSION || anchor.type == ElementType.INDEX_EXPRESSION
        || anchor.type == ElementType.INSTANCE_EXPRESSION || anchor.type == ElementType.INTEGER_DIVISION_EXPRESSION
        || anchor.type == ElementType.IS_EXPRESSION || anchor.type == ElementType.IS_NOT_EXPRESSION
        || anchor.type == ElementType.LIKE_EXPRESSION || anchor.type == ElementType.LITERAL_EXPRESSION
        || anchor.type == ElementType.LOGICAL_AND_EXPRESSION || anchor.type == ElementType.LOGICAL_NOT_EXPRESSION
        || anchor.type == ElementType.LOGICAL_OR_EXPRESSION || anchor.type == ElementType.LOGICAL_XOR_EXPRESSION
        || anchor.type == ElementType.MODULUS_EXPRESSION || anchor.type == ElementType.MULTIPLICATIVE_EXPRESSION
        || anchor.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || anchor.type == ElementType.OBJECT_CREATION_EXPRESSION
        || anchor.type == ElementType.PARENTHESIZED_EXPRESSION || anchor.type == ElementType.REFERENCE_EXPRESSION
        || anchor.type == ElementType.RELATIONAL_EXPRESSION || anchor.type == ElementType.SHIFT_EXPRESSION
        || anchor.type == ElementType.TYPE_OF_IS_EXPRESSION || anchor.type == ElementType.UNARY_NEGATION_EXPRESSION
        ) {
          // An existing right operand is swapped for param, and the element now in the tree is
          // returned.
          if (param != null) {
            newElement = toDeleteAfter = (TreeElement) ModificationUtil.ReplaceChild(anchor, param);
          }
          else {
            // Removing the right operand returns null and leaves a, IsNot.
            toDeleteAfter = GetNextFilteredChild(anchor);
            ModificationUtil.DeleteChild(anchor);
          }
        }
        
        else {
          // Something other than an accepted expression follows the keyword. Param goes in front
          // of it so that param takes slot three, and that later child then sits past the three
          // slots GetChildRole recognises.
          if (param == null) return null;
          newElement = (TreeElement) ModificationUtil.AddChildBefore(anchor, param);
          toDeleteAfter = anchor;
        }
        // Null for a deletion, for a rejected left or keyword slot, or for clearing an absent
        // operand.
        return (IExpression) newElement;
      }
    }
    
    /// <summary>
    /// Node-level twin of SetRightExpr, with the same guard on the left operand and keyword before
    /// any change.
    /// </summary>
    public virtual IExpressionNode SetRightExprNode(IExpressionNode param) {
      using (WriteLockCookie.Create(IsPhysical())) {
        TreeElement toDeleteAfter = null;
        TreeElement anchor = GetNextFilteredChild(toDeleteAfter);
        TreeElement newElement = null;
        
        anchor = GetNextFilteredChild(toDeleteAfter);
        // No children, so there is nothing to attach the right operand to.
        if (anchor == null) return (IExpressionNode) newElement;
        if (anchor.type == ElementType.ADDITIVE_EXPRESSION || anchor.type == ElementType.ADDRESS_OF_EXPRESSION
        || anchor.type == ElementType.ARRAY_CREATION_EXPRESSION || anchor.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION
        || anchor.type == ElementType.CAST_EXPRESSION || anchor.type == ElementType.CONCATENATION_EXPRESSION
        || anchor.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || anchor.type == ElementType.EXPONENTIATION_EXPRESSION
        || anchor.type == ElementType.GET_TYPE_EXPRESSION || anchor.type == ElementType.INDEX_EXPRESSION
        || anchor.type == ElementType.INSTANCE_EXPRESSION || anchor.type == ElementType.INTEGER_DIVISION_EXPRESSION
        || anchor.type == ElementType.IS_EXPRESSION || anchor.type == ElementType.IS_NOT_EXPRESSION
        || anchor.type == ElementType.LIKE_EXPRESSION || anchor.type == ElementType.LITERAL_EXPRESSION
        || anchor.type == ElementType.LOGICAL_AND_EXPRESSION || anchor.type == ElementType.LOGICAL_NOT_EXPRESSION
        || anchor.type == ElementType.LOGICAL_OR_EXPRESSION || anchor.type == ElementType.LOGICAL_XOR_EXPRESSION
        || anchor.type == ElementType.MODULUS_EXPRESSION || anchor.type == ElementType.MULTIPLICATIVE_EXPRESSION
        || anchor.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || anchor.type == ElementType.OBJECT_CREATION_EXPRESSION
        || anchor.type == ElementType.PARENTHESIZED_EXPRESSION || anchor.type == ElementType.REFERENCE_EXPRESSION
        || anchor.type == ElementType.RELATIONAL_EXPRESSION || anchor.type == ElementType.SHIFT_EXPRESSION
        || anchor.type == ElementType.TYPE_OF_IS_EXPRESSION || anchor.type == ElementType.UNARY_NEGATION_EXPRESSION
        ) toDeleteAfter = anchor;
        else return (IExpressionNode) newElement;
        // Checks that the keyword follows the left operand; otherwise returns null without
        // editing.
        anchor = GetNextFilteredChild(toDeleteAfter);
        if (anchor == null) return (IExpressionNode) newElement;
        if (anchor.type == TokenType.ISNOT_KEYWORD) toDeleteAfter = anchor;
        else return (IExpressionNode) newElement;
        
        // The slot after the keyword.
        anchor = GetNextFilteredChild(toDeleteAfter);
        if (anchor == null) {
          if (param == null) return null;
          // Appends param after the keyword when the right side is missing.
          newElement = toDeleteAfter = (TreeElement) ModificationUtil.AddChildAfter(this, toDeleteAfter, param);
        }
        
        else if (anchor.type == ElementType.ADDITIVE_EXPRESSION || anchor.type == ElementType.ADDRESS_OF_EXPRESSION
        || anchor.type == ElementType.ARRAY_CREATION_EXPRESSION || anchor.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION
        || anchor.type == ElementType.CAST_EXPRESSION || anchor.type == ElementType.CONCATENATION_EXPRESSION
        || anchor.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || anchor.type == ElementType.EXPONENTIATION_EXPRESSION
        || anchor.type == ElementType.GET_TYPE_EXPRESSION || anchor.type == ElementType.INDEX_EXPRESSION
        || anchor.type == ElementType.INSTANCE_EXPRESSION || anchor.type == ElementType.INTEGER_DIVISION_EXPRESSION
        || anchor.type == ElementType.IS_EXPRESSION || anchor.type == ElementType.IS_NOT_EXPRESSION
        || anchor.type == ElementType.LIKE_EXPRESSION || anchor.type == ElementType.LITERAL_EXPRESSION
        || anchor.type == ElementType.LOGICAL_AND_EXPRESSION || anchor.type == ElementType.LOGICAL_NOT_EXPRESSION
        || anchor.type == ElementType.LOGICAL_OR_EXPRESSION || anchor.type == ElementType.LOGICAL_XOR_EXPRESSION
        || anchor.type == ElementType.MODULUS_EXPRESSION || anchor.type == ElementType.MULTIPLICATIVE_EXPRESSION
        || anchor.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || anchor.type == ElementType.OBJECT_CREATION_EXPRESSION
        || anchor.type == ElementType.PARENTHESIZED_EXPRESSION || anchor.type == ElementType.REFERENCE_EXPRESSION
        || anchor.type == ElementType.RELATIONAL_EXPRESSION || anchor.type == ElementType.SHIFT_EXPRESSION
        || anchor.type == ElementType.TYPE_OF_IS_EXPRESSION || anchor.type == ElementType.UNARY_NEGATION_EXPRESSION
        ) {
          // Replaces the existing right operand or, for a null param, deletes it.
          if (param != null) {
            newElement = toDeleteAfter = (TreeElement) ModificationUtil.ReplaceChild(anchor, param);
          }
          else {
            toDeleteAfter = GetNextFilteredChild(anchor);
            ModificationUtil.DeleteChild(anchor);
          }
        }
        
        else {
          // Inserts before a child that is not an accepted expression.
          if (param == null) return null;
          newElement = (TreeElement) ModificationUtil.AddChildBefore(anchor, param);
          toDeleteAfter = anchor;
        }
        return (IExpressionNode) newElement;
      }
    }
    
    public override string ToString() {
      // A fixed label naming the element interface, the same for every instance and independent of
      // the operands.
      return "IIsNotExpression";
    }
  }
}
