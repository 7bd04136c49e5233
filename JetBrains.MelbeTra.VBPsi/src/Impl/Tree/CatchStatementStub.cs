/*
 * Represents a Visual Basic Catch clause as a composite syntax-tree node. GetChildRole gives each
 * child a role constant, the getters find children by those roles, and the setters rewrite the
 * child list. The setters expect children in this order: the Catch keyword, an optional catch
 * variable, an optional When keyword with a filter expression, line terminators, then a block.
 * They walk that order with an anchor that marks the last matched child, then add, replace or
 * delete one child at their slot under a write-lock cookie. Each setter returns the new child, or
 * null.
 */
using JetBrains.MelbeTra.Psi;
namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree {
  using JetBrains.MelbeTra.Util;
  using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
  using JetBrains.MelbeTra.Shell;
  using JetBrains.MelbeTra.VB;
  /// <summary>
  /// Implements both the element interface and the node interface on one tree element, so each
  /// element getter and its node counterpart read the same child through the same role lookup.
  /// </summary>
  internal class CatchStatementStub: VBCompositeElement, ICatchStatementNode, ICatchStatement {
    /// <summary>
    /// Role numbers that GetChildRole returns and the getters pass to FindChildByRole. Each
    /// recognised child kind maps to one of them, and all of them are nonzero.
    /// </summary>
    public const short CATCH_KEYWORD = (short)101;
    public const short CATCH_VAR = (short)102;
    public const short WHEN_KEYWORD = (short)103;
    public const short EXPR = (short)104;
    public const short LINE_TERMINATOR = (short)105;
    public const short VB_BLOCK = (short)39;
    #region Static fields
    /// <summary>
    /// Expression element kinds accepted as the When filter; GetChildRole maps any child of these
    /// kinds to EXPR. The setters spell out these kinds as explicit type comparisons instead of
    /// using this set.
    /// </summary>
    private static readonly NodeTypeSet CHILD_ROLE_0 = new NodeTypeSet(ElementType.ADDITIVE_EXPRESSION, ElementType.ADDRESS_OF_EXPRESSION, ElementType.ARRAY_CREATION_EXPRESSION, ElementType.BUILT_IN_TYPE_NAME_EXPRESSION, ElementType.CAST_EXPRESSION, ElementType.CONCATENATION_EXPRESSION, ElementType.DICTIONARY_ACCESS_EXPRESSION, ElementType.EXPONENTIATION_EXPRESSION, ElementType.GET_TYPE_EXPRESSION, ElementType.INDEX_EXPRESSION, ElementType.INSTANCE_EXPRESSION, ElementType.INTEGER_DIVISION_EXPRESSION, ElementType.IS_EXPRESSION, ElementType.IS_NOT_EXPRESSION, ElementType.LIKE_EXPRESSION, ElementType.LITERAL_EXPRESSION, ElementType.LOGICAL_AND_EXPRESSION, ElementType.LOGICAL_NOT_EXPRESSION, ElementType.LOGICAL_OR_EXPRESSION, ElementType.LOGICAL_XOR_EXPRESSION, ElementType.MODULUS_EXPRESSION, ElementType.MULTIPLICATIVE_EXPRESSION, ElementType.NAMESPACE_PREFIX_EXPRESSION, ElementType.OBJECT_CREATION_EXPRESSION, ElementType.PARENTHESIZED_EXPRESSION, ElementType.REFERENCE_EXPRESSION, ElementType.RELATIONAL_EXPRESSION, ElementType.SHIFT_EXPRESSION, ElementType.TYPE_OF_IS_EXPRESSION, ElementType.UNARY_NEGATION_EXPRESSION);
    #endregion
    
    /// <summary>
    /// Fixes the node's element type as CATCH_STATEMENT; children are attached afterwards through
    /// the tree API or the setters.
    /// </summary>
    internal CatchStatementStub():base(ElementType.CATCH_STATEMENT) {
    }
    /// <summary>
    /// Double dispatch: the element visitor receives this node through its catch-statement
    /// overload.
    /// </summary>
    public override void Accept([NotNull] ElementVisitor visitor) {
      visitor.VisitCatchStatement(this);
    }
    
    /// <summary>
    /// Same dispatch for tree-node visitors, using the node-level visit method.
    /// </summary>
    public override void Accept([NotNull] TreeNodeVisitor visitor) {
      visitor.VisitCatchStatementNode(this);
    }
    
    /// <summary>
    /// Maps a child's type to its role, testing single types first and then membership in
    /// CHILD_ROLE_0. A child of any other type gets 0, which matches none of the role constants, so
    /// the getters never return it.
    /// </summary>
    public override short GetChildRole([NotNull] TreeElement child) {
      if (child.type == ElementType.CATCH_VARIABLE_DECLARATION) return CATCH_VAR;
      if (child.type ==  TokenType.WHEN_KEYWORD) return WHEN_KEYWORD;
      if (child.type ==  TokenType.CATCH_KEYWORD) return CATCH_KEYWORD;
      // NodeTypeSet's indexer tests whether the child's type belongs to the expression set.
      if (CHILD_ROLE_0[child.type]) return EXPR;
      if (child.type ==  TokenType.LINE_TERMINATOR) return LINE_TERMINATOR;
      if (child.type == ElementType.BLOCK) return VB_BLOCK;
      return 0;
    }
    
    /// <summary>
    /// The cast relies on GetChildRole giving VB_BLOCK only to BLOCK children.
    /// </summary>
    public IBlockNode Block {
      get {
        return (IBlockNode) this.FindChildByRole(VB_BLOCK);
      }
    }
    
    public ITokenNode CatchKeyword {
      get {
        return (ITokenNode) this.FindChildByRole(CATCH_KEYWORD);
      }
    }
    
    /// <summary>
    /// Reads the same child as CatchVariableNode, seen through the element interface instead of the
    /// node interface.
    /// </summary>
    public ICatchVariableDeclaration CatchVariable {
      get {
        return (ICatchVariableDeclaration) this.FindChildByRole(CATCH_VAR);
      }
    }
    
    public ICatchVariableDeclarationNode CatchVariableNode {
      get {
        return (ICatchVariableDeclarationNode) this.FindChildByRole(CATCH_VAR);
      }
    }
    
    /// <summary>
    /// The When filter as an element. Any child whose type is in CHILD_ROLE_0 has the EXPR role,
    /// whatever its position.
    /// </summary>
    public IExpression Expression {
      get {
        return (IExpression) this.FindChildByRole(EXPR);
      }
    }
    
    /// <summary>
    /// Same child as Expression, cast to the node interface.
    /// </summary>
    public IExpressionNode ExpressionNode {
      get {
        return (IExpressionNode) this.FindChildByRole(EXPR);
      }
    }
    
    public ITokenNode WhenKeyword {
      get {
        return (ITokenNode) this.FindChildByRole(WHEN_KEYWORD);
      }
    }
    
    /// <summary>
    /// Collects every child with the LINE_TERMINATOR role, so several consecutive terminators all
    /// come back, unlike the single-child getters.
    /// </summary>
    public ITokenNode[] lineTerminator {
      get {
        return (ITokenNode[]) this.FindChildrenByRole(LINE_TERMINATOR, JetBrains.MelbeTra.Psi.EmptyArrays.EMPTY_ITokenNode);
      }
    }
    
    /// <summary>
    /// removes old Block; sets new Block; returns the new set Block
    /// </summary>
    public virtual IBlockNode SetBlock(IBlockNode param) {
      // Walks the children in their expected order, moving anchor past each one that matches, and
      // acts only at the block's slot. The using statement disposes the cookie on every path,
      // including the early returns that leave the tree unchanged.
      using(WriteLockCookie cookie = WriteLockCookie.Create(this.IsPhysical())) {
        TreeElement anchor = null;
        TreeElement child = this.GetNextFilteredChild(anchor);
        TreeElement toReturn = null;
        child = this.GetNextFilteredChild(anchor);
        if (child == null) return (IBlockNode) toReturn;
        // A statement that does not start with the Catch keyword is left alone, and null is
        // returned.
        if (child.type == TokenType.CATCH_KEYWORD) anchor = child;
        else return (IBlockNode) toReturn;
        child = this.GetNextFilteredChild(anchor);
        // Peeks at the next child and consumes only a catch variable. Anything else keeps anchor
        // on the Catch keyword, so the next optional part is tested against that same child.
        if (child != null && child.type == ElementType.CATCH_VARIABLE_DECLARATION) {
          child = this.GetNextFilteredChild(anchor);
          if (child == null) return (IBlockNode) toReturn;
          if (child.type == ElementType.CATCH_VARIABLE_DECLARATION) anchor = child;
          else return (IBlockNode) toReturn;
        }
        child = this.GetNextFilteredChild(anchor);
        // The When keyword and its filter expression are consumed together. A When that is not
        // followed by an expression kind leaves anchor on the keyword.
        if (child != null && child.type == TokenType.WHEN_KEYWORD) {
          child = this.GetNextFilteredChild(anchor);
          if (child == null) return (IBlockNode) toReturn;
          if (child.type == TokenType.WHEN_KEYWORD) anchor = child;
          else return (IBlockNode) toReturn;
          child = this.GetNextFilteredChild(anchor);
          if (child != null && (child.type == ElementType.ADDITIVE_EXPRESSION || child.type == ElementType.ADDRESS_OF_EXPRESSION || child.type == ElementType.ARRAY_CREATION_EXPRESSION || child.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || child.type == ElementType.CAST_EXPRESSION || child.type == ElementType.CONCATENATION_EXPRESSION || child.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || child.type == ElementType.EXPONENTIATION_EXPRESSION || child.type == ElementType.GET_TYPE_EXPRESSION || child.type == ElementType.INDEX_EXPRESSION || child.type == ElementType.INSTANCE_EXPRESSION || child.type == ElementType.INTEGER_DIVISION_EXPRESSION || child.type == ElementType.IS_EXPRESSION || child.type == ElementType.IS_NOT_EXPRESSION || child.type == ElementType.LIKE_EXPRESSION || child.type == ElementType.LITERAL_EXPRESSION || child.type == ElementType.LOGICAL_AND_EXPRESSION || child.type == ElementType.LOGICAL_NOT_EXPRESSION || child.type == ElementType.LOGICAL_OR_EXPRESSION || child.type == ElementType.LOGICAL_XOR_EXPRESSION || child.type == ElementType.MODULUS_EXPRESSION || child.type == ElementType.MULTIPLICATIVE_EXPRESSION || child.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || child.type == ElementType.OBJECT_CREATION_EXPRESSION || child.type == ElementType.PARENTHESIZED_EXPRESSION || child.type == ElementType.REFERENCE_EXPRESSION || child.type == ElementType.RELATIONAL_EXPRESSION || child.type == ElementType.SHIFT_EXPRESSION || child.type == ElementType.TYPE_OF_IS_EXPRESSION || child.type == ElementType.UNARY_NEGATION_EXPRESSION)) {
            child = this.GetNextFilteredChild(anchor);
            if (child == null) return (IBlockNode) toReturn;
            if (child.type == ElementType.OBJECT_CREATION_EXPRESSION || (child.type == ElementType.LOGICAL_XOR_EXPRESSION || child.type == ElementType.UNARY_NEGATION_EXPRESSION || child.type == ElementType.INDEX_EXPRESSION || child.type == ElementType.CONCATENATION_EXPRESSION || child.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || child.type == ElementType.IS_EXPRESSION || child.type == ElementType.INTEGER_DIVISION_EXPRESSION || child.type == ElementType.PARENTHESIZED_EXPRESSION || child.type == ElementType.MODULUS_EXPRESSION || child.type == ElementType.LOGICAL_OR_EXPRESSION || child.type == ElementType.IS_NOT_EXPRESSION || child.type == ElementType.ADDRESS_OF_EXPRESSION || child.type == ElementType.RELATIONAL_EXPRESSION || child.type == ElementType.MULTIPLICATIVE_EXPRESSION || child.type == ElementType.EXPONENTIATION_EXPRESSION || child.type == ElementType.LOGICAL_NOT_EXPRESSION || child.type == ElementType.REFERENCE_EXPRESSION || child.type == ElementType.TYPE_OF_IS_EXPRESSION || child.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || child.type == ElementType.CAST_EXPRESSION || child.type == ElementType.LOGICAL_AND_EXPRESSION || child.type == ElementType.GET_TYPE_EXPRESSION || child.type == ElementType.SHIFT_EXPRESSION || child.type == ElementType.INSTANCE_EXPRESSION || child.type == ElementType.ARRAY_CREATION_EXPRESSION || child.type == ElementType.LITERAL_EXPRESSION || child.type == ElementType.ADDITIVE_EXPRESSION || child.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || child.type == ElementType.LIKE_EXPRESSION)) anchor = child;
            else return (IBlockNode) toReturn;
          }
        }
        child = this.GetNextFilteredChild(anchor);
        // Consumes all consecutive line terminators, so anchor ends on the last one. The loop
        // condition peeks ahead again on each pass.
        if (child != null && child.type == TokenType.LINE_TERMINATOR && child.type == TokenType.LINE_TERMINATOR) {
          do 
          {
            child = this.GetNextFilteredChild(anchor);
            if (child == null) return (IBlockNode) toReturn;
            if (child.type == TokenType.LINE_TERMINATOR) anchor = child;
            else return (IBlockNode) toReturn;
          } while (this.GetNextFilteredChild(anchor) != null && this.GetNextFilteredChild(anchor).type == TokenType.LINE_TERMINATOR);
        }
        // child is now whatever follows the header. Example: for Catch, ex As Exception, a line
        // terminator and a block, anchor has reached the terminator, child is the block, and the
        // block is replaced by param.
        child = this.GetNextFilteredChild(anchor);
        // Nothing follows the header, so param is appended after anchor. A null param means there
        // is no block to remove, and null is returned.
        if (child == null) {
          if (param == null) return null;
          toReturn = anchor = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, param);
        }
        else
        if (child.type == ElementType.BLOCK) {
          // An existing block is replaced by param, or deleted when param is null; after a
          // deletion toReturn stays null.
          if (param != null) toReturn = anchor = (TreeElement) ModificationUtil.ReplaceChild(child, param);
          else {
            // The following child is read before the delete, while the block is still attached.
            anchor = this.GetNextFilteredChild(child);
            ModificationUtil.DeleteChild(child);
          }
        }
        else {
          // Some other child sits where the block belongs, so param is inserted in front of it and
          // nothing is overwritten.
          if (param == null) return null;
          toReturn = (TreeElement) ModificationUtil.AddChildBefore(child, param);
          anchor = child;
        }
        // Returns the node that ModificationUtil added or put in place, or null after a deletion
        // or an early exit.
        return (IBlockNode) toReturn;
      }
    }
    
    /// <summary>
    /// removes old CatchVariable; sets new CatchVariable; returns the new set CatchVariable
    /// </summary>
    public virtual ICatchVariableDeclaration SetCatchVariable(ICatchVariableDeclaration param) {
      // Uses the same slot logic as SetBlock, but the catch variable's slot comes straight after
      // the Catch keyword, so that keyword is the only child walked past.
      using(WriteLockCookie cookie = WriteLockCookie.Create(this.IsPhysical())) {
        TreeElement anchor = null;
        TreeElement child = this.GetNextFilteredChild(anchor);
        TreeElement toReturn = null;
        child = this.GetNextFilteredChild(anchor);
        if (child == null) return (ICatchVariableDeclaration) toReturn;
        if (child.type == TokenType.CATCH_KEYWORD) anchor = child;
        else return (ICatchVariableDeclaration) toReturn;
        // Example: for Catch followed by a line terminator and a block, this finds the terminator,
        // and SetCatchVariable(v) inserts v before it.
        child = this.GetNextFilteredChild(anchor);
        if (child == null) {
          if (param == null) return null;
          // Catch keyword with nothing after it: the variable is appended right after the keyword.
          toReturn = anchor = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, (ITreeNode) param);
        }
        else
        if (child.type == ElementType.CATCH_VARIABLE_DECLARATION) {
          // An existing variable is swapped for param, or removed when param is null; removal
          // returns null.
          if (param != null) toReturn = anchor = (TreeElement) ModificationUtil.ReplaceChild(child, (ITreeNode) param);
          else {
            anchor = this.GetNextFilteredChild(child);
            ModificationUtil.DeleteChild(child);
          }
        }
        else {
          // No variable to remove here, so a null param changes nothing.
          if (param == null) return null;
          toReturn = (TreeElement) ModificationUtil.AddChildBefore(child, (ITreeNode) param);
          anchor = child;
        }
        return (ICatchVariableDeclaration) toReturn;
      }
    }
    
    /// <summary>
    /// removes old CatchVariableNode; sets new CatchVariableNode; returns the new set CatchVariableNode
    /// </summary>
    public virtual ICatchVariableDeclarationNode SetCatchVariableNode(ICatchVariableDeclarationNode param) {
      // Follows the same steps as SetCatchVariable for the node interface, which ModificationUtil
      // takes without a cast. Both write the one child that carries the CATCH_VAR role.
      using(WriteLockCookie cookie = WriteLockCookie.Create(this.IsPhysical())) {
        TreeElement anchor = null;
        TreeElement child = this.GetNextFilteredChild(anchor);
        TreeElement toReturn = null;
        child = this.GetNextFilteredChild(anchor);
        if (child == null) return (ICatchVariableDeclarationNode) toReturn;
        if (child.type == TokenType.CATCH_KEYWORD) anchor = child;
        else return (ICatchVariableDeclarationNode) toReturn;
        child = this.GetNextFilteredChild(anchor);
        if (child == null) {
          if (param == null) return null;
          // Appended right after the Catch keyword when nothing else follows it.
          toReturn = anchor = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, param);
        }
        else
        if (child.type == ElementType.CATCH_VARIABLE_DECLARATION) {
          // Replace, or delete when param is null; the deleted case returns null.
          if (param != null) toReturn = anchor = (TreeElement) ModificationUtil.ReplaceChild(child, param);
          else {
            anchor = this.GetNextFilteredChild(child);
            ModificationUtil.DeleteChild(child);
          }
        }
        else {
          if (param == null) return null;
          // Inserted before whatever child follows the keyword, for example a line terminator.
          toReturn = (TreeElement) ModificationUtil.AddChildBefore(child, param);
          anchor = child;
        }
        return (ICatchVariableDeclarationNode) toReturn;
      }
    }
    
    /// <summary>
    /// removes old Expression; sets new Expression; returns the new set Expression
    /// </summary>
    public virtual IExpression SetExpression(IExpression param) {
      // Walks past Catch and an optional catch variable, then treats the When keyword and the
      // filter expression as two slots in turn: first the keyword, then the expression after it.
      using(WriteLockCookie cookie = WriteLockCookie.Create(this.IsPhysical())) {
        TreeElement anchor = null;
        TreeElement child = this.GetNextFilteredChild(anchor);
        TreeElement toReturn = null;
        child = this.GetNextFilteredChild(anchor);
        if (child == null) return (IExpression) toReturn;
        if (child.type == TokenType.CATCH_KEYWORD) anchor = child;
        else return (IExpression) toReturn;
        child = this.GetNextFilteredChild(anchor);
        // Same peek-then-consume step as in SetBlock, so anchor ends on the variable if there is
        // one.
        if (child != null && child.type == ElementType.CATCH_VARIABLE_DECLARATION) {
          child = this.GetNextFilteredChild(anchor);
          if (child == null) return (IExpression) toReturn;
          if (child.type == ElementType.CATCH_VARIABLE_DECLARATION) anchor = child;
          else return (IExpression) toReturn;
        }
        // After the optional variable, the next child must be the When keyword or nothing. Any
        // other child, such as a line terminator, ends the call with null and no change.
        child = this.GetNextFilteredChild(anchor);
        // If nothing follows the variable, an empty error element is appended and becomes the
        // anchor, and the expression is then added after that element. A null param changes
        // nothing.
        if (child == null) {
          if (param == null) return null;
          toReturn = anchor = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, JetBrains.MelbeTra.Psi.Impl.Tree.TreeElementFactory.CreateErrorElement(string.Empty));
        }
        else
        if (child.type == TokenType.WHEN_KEYWORD) {
          // With a non-null param the existing When keyword stays and becomes the anchor. With a
          // null param the keyword is removed, so the filter after it can be removed next.
          if (param != null) {
            anchor = child;
          }
          else {
            ModificationUtil.DeleteChild(child);
          }
        }
        else return (IExpression) toReturn;
        // When the When keyword was deleted, anchor stays on the child before it. The child that
        // followed it is tested next, so a filter expression there is deleted as well.
        child = this.GetNextFilteredChild(anchor);
        // No filter follows, so param is appended after anchor, which is either the When keyword
        // or the error element added above.
        if (child == null) {
          if (param == null) return null;
          toReturn = anchor = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, (ITreeNode) param);
        }
        else
        if (child.type == ElementType.OBJECT_CREATION_EXPRESSION || (child.type == ElementType.LOGICAL_XOR_EXPRESSION || child.type == ElementType.UNARY_NEGATION_EXPRESSION || child.type == ElementType.INDEX_EXPRESSION || child.type == ElementType.CONCATENATION_EXPRESSION || child.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || child.type == ElementType.IS_EXPRESSION || child.type == ElementType.INTEGER_DIVISION_EXPRESSION || child.type == ElementType.PARENTHESIZED_EXPRESSION || child.type == ElementType.MODULUS_EXPRESSION || child.type == ElementType.LOGICAL_OR_EXPRESSION || child.type == ElementType.IS_NOT_EXPRESSION || child.type == ElementType.ADDRESS_OF_EXPRESSION || child.type == ElementType.RELATIONAL_EXPRESSION || child.type == ElementType.MULTIPLICATIVE_EXPRESSION || child.type == ElementType.EXPONENTIATION_EXPRESSION || child.type == ElementType.LOGICAL_NOT_EXPRESSION || child.type == ElementType.REFERENCE_EXPRESSION || child.type == ElementType.TYPE_OF_IS_EXPRESSION || child.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || child.type == ElementType.CAST_EXPRESSION || child.type == ElementType.LOGICAL_AND_EXPRESSION || child.type == ElementType.GET_TYPE_EXPRESSION || child.type == ElementType.SHIFT_EXPRESSION || child.type == ElementType.INSTANCE_EXPRESSION || child.type == ElementType.ARRAY_CREATION_EXPRESSION || child.type == ElementType.LITERAL_EXPRESSION || child.type == ElementType.ADDITIVE_EXPRESSION || child.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || child.type == ElementType.LIKE_EXPRESSION)) {
          // An existing filter expression is replaced, or deleted when param is null; deletion
          // returns null.
          if (param != null) toReturn = anchor = (TreeElement) ModificationUtil.ReplaceChild(child, (ITreeNode) param);
          else {
            anchor = this.GetNextFilteredChild(child);
            ModificationUtil.DeleteChild(child);
          }
        }
        else {
          // A non-expression child sits after When, so param is inserted before it and becomes the
          // filter.
          if (param == null) return null;
          toReturn = (TreeElement) ModificationUtil.AddChildBefore(child, (ITreeNode) param);
          anchor = child;
        }
        // Returns the expression now in the filter slot, or null when the filter was removed or
        // nothing changed.
        return (IExpression) toReturn;
      }
    }
    
    /// <summary>
    /// removes old ExpressionNode; sets new ExpressionNode; returns the new set ExpressionNode
    /// </summary>
    public virtual IExpressionNode SetExpressionNode(IExpressionNode param) {
      // Mirrors SetExpression step for step, including the error element and the When handling,
      // but takes and returns the node interface.
      using(WriteLockCookie cookie = WriteLockCookie.Create(this.IsPhysical())) {
        TreeElement anchor = null;
        TreeElement child = this.GetNextFilteredChild(anchor);
        TreeElement toReturn = null;
        child = this.GetNextFilteredChild(anchor);
        if (child == null) return (IExpressionNode) toReturn;
        if (child.type == TokenType.CATCH_KEYWORD) anchor = child;
        else return (IExpressionNode) toReturn;
        child = this.GetNextFilteredChild(anchor);
        // The optional catch variable is skipped with the same peek-then-consume step.
        if (child != null && child.type == ElementType.CATCH_VARIABLE_DECLARATION) {
          child = this.GetNextFilteredChild(anchor);
          if (child == null) return (IExpressionNode) toReturn;
          if (child.type == ElementType.CATCH_VARIABLE_DECLARATION) anchor = child;
          else return (IExpressionNode) toReturn;
        }
        child = this.GetNextFilteredChild(anchor);
        if (child == null) {
          if (param == null) return null;
          // An empty error element is appended after the Catch keyword or the variable and becomes
          // the anchor for the new expression.
          toReturn = anchor = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, JetBrains.MelbeTra.Psi.Impl.Tree.TreeElementFactory.CreateErrorElement(string.Empty));
        }
        else
        if (child.type == TokenType.WHEN_KEYWORD) {
          if (param != null) {
            anchor = child;
          }
          else {
            // Deleting When with a null param leaves anchor in place, so the filter expression
            // after it is the next child tested and is deleted too.
            ModificationUtil.DeleteChild(child);
          }
        }
        else return (IExpressionNode) toReturn;
        child = this.GetNextFilteredChild(anchor);
        if (child == null) {
          if (param == null) return null;
          // Appended after the When keyword or the error element when nothing follows.
          toReturn = anchor = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, param);
        }
        else
        if (child.type == ElementType.OBJECT_CREATION_EXPRESSION || (child.type == ElementType.LOGICAL_XOR_EXPRESSION || child.type == ElementType.UNARY_NEGATION_EXPRESSION || child.type == ElementType.INDEX_EXPRESSION || child.type == ElementType.CONCATENATION_EXPRESSION || child.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || child.type == ElementType.IS_EXPRESSION || child.type == ElementType.INTEGER_DIVISION_EXPRESSION || child.type == ElementType.PARENTHESIZED_EXPRESSION || child.type == ElementType.MODULUS_EXPRESSION || child.type == ElementType.LOGICAL_OR_EXPRESSION || child.type == ElementType.IS_NOT_EXPRESSION || child.type == ElementType.ADDRESS_OF_EXPRESSION || child.type == ElementType.RELATIONAL_EXPRESSION || child.type == ElementType.MULTIPLICATIVE_EXPRESSION || child.type == ElementType.EXPONENTIATION_EXPRESSION || child.type == ElementType.LOGICAL_NOT_EXPRESSION || child.type == ElementType.REFERENCE_EXPRESSION || child.type == ElementType.TYPE_OF_IS_EXPRESSION || child.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || child.type == ElementType.CAST_EXPRESSION || child.type == ElementType.LOGICAL_AND_EXPRESSION || child.type == ElementType.GET_TYPE_EXPRESSION || child.type == ElementType.SHIFT_EXPRESSION || child.type == ElementType.INSTANCE_EXPRESSION || child.type == ElementType.ARRAY_CREATION_EXPRESSION || child.type == ElementType.LITERAL_EXPRESSION || child.type == ElementType.ADDITIVE_EXPRESSION || child.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || child.type == ElementType.LIKE_EXPRESSION)) {
          // Replace the filter, or delete it when param is null.
          if (param != null) toReturn = anchor = (TreeElement) ModificationUtil.ReplaceChild(child, param);
          else {
            anchor = this.GetNextFilteredChild(child);
            ModificationUtil.DeleteChild(child);
          }
        }
        else {
          if (param == null) return null;
          // Some other child follows When, so the new filter is placed in front of it.
          toReturn = (TreeElement) ModificationUtil.AddChildBefore(child, param);
          anchor = child;
        }
        return (IExpressionNode) toReturn;
      }
    }
    
    /// <summary>
    /// Always returns the interface name, whatever the statement contains.
    /// </summary>
    public override string ToString() {
      return "ICatchStatement";
    }
  }
}
