/*
 * Gives typed access to the children of four Visual Basic syntax tree nodes: an ElseIf statement,
 * an Else preprocessor directive, a Next clause and an argument list. Each class sorts its
 * children into numbered roles in GetChildRole, and its properties fetch children by those roles
 * through FindChildByRole or FindChildrenByRole. Each set of expression or argument kinds lives in
 * a static NodeTypeSet that its static constructor fills before any instance can be queried. Only
 * the ElseIf statement can be edited: its setters walk the children in grammar order to find the
 * slot, then replace, delete or insert the child under a write lock.
 */
using JetBrains.MelbeTra.Psi;
namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
  using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
  using JetBrains.MelbeTra.Shell;

  /// <summary>
  /// Node for an ElseIf line, in the order ElseIf keyword, condition expression, optional Then
  /// keyword, any number of line terminators, then a block.
  /// </summary>
  internal class ElseIfStatementStub : VBCompositeElement, IElseIfStatementNode, IElseIfStatement {
    /// <summary>
    /// Role numbers are distinct within the class, so each child maps to exactly one property
    /// below.
    /// </summary>
    public const short ELSEIF_KEYWORD = 101;
    public const short EXPRESSION = 102;
    public const short THEN_KEYWORD = 103;
    public const short LINE_TERMINATOR = 104;
    public const short VB_BLOCK = 39;

    /// <summary>
    /// Every instance is typed as ELSE_IF_STATEMENT, which is how the node reports its kind to the
    /// rest of the tree.
    /// </summary>
    internal ElseIfStatementStub() : base(ElementType.ELSE_IF_STATEMENT) {}

    /// <summary>
    /// Element visitors and tree-node visitors are dispatched separately, so this node serves both
    /// kinds of walk.
    /// </summary>
    public override void Accept(ElementVisitor visitor) {
      visitor.VisitElseIfStatement(this);
    }

    public override void Accept(TreeNodeVisitor visitor) {
      visitor.VisitElseIfStatementNode(this);
    }

    /// <summary>
    /// Token checks come first, then the expression-kind set. A child of any other type, such as
    /// whitespace, gets role 0 and is reachable through no property here.
    /// </summary>
    public override short GetChildRole(TreeElement child) {
      if (child.type == (NodeType) TokenType.THEN_KEYWORD) {
        return THEN_KEYWORD;
      }
      if (child.type == (NodeType) TokenType.ELSEIF_KEYWORD) {
        return ELSEIF_KEYWORD;
      }
      // CHILD_ROLE_0 holds the 30 expression kinds, so any of them counts as the condition.
      if (CHILD_ROLE_0[child.type]) {
        return EXPRESSION;
      }
      if (child.type == (NodeType) TokenType.LINE_TERMINATOR) {
        return LINE_TERMINATOR;
      }
      if (child.type == (NodeType) ElementType.BLOCK) {
        return VB_BLOCK;
      }
      return 0;
    }

    public IBlockNode Block { get {
      return (IBlockNode) FindChildByRole(VB_BLOCK);
    }
    }

    public ITokenNode ElseIfKeyword { get {
      return (ITokenNode) FindChildByRole(ELSEIF_KEYWORD);
    }
    }

    /// <summary>
    /// Expression and ExpressionNode read the same role and return the same child under two
    /// interfaces.
    /// </summary>
    public IExpression Expression { get {
      return (IExpression) FindChildByRole(EXPRESSION);
    }
    }

    public IExpressionNode ExpressionNode { get {
      return (IExpressionNode) FindChildByRole(EXPRESSION);
    }
    }

    public ITokenNode ThenKeyword { get {
      return (ITokenNode) FindChildByRole(THEN_KEYWORD);
    }
    }

    /// <summary>
    /// Collects every line terminator child, because the grammar allows more than one between Then
    /// and the block.
    /// </summary>
    public ITokenNode[] lineTerminator { get {
      return (ITokenNode[]) FindChildrenByRole(LINE_TERMINATOR, EmptyArrays.EMPTY_ITokenNode);
    }
    }

    /// <summary>
    /// Finds the block slot by stepping past each earlier child in grammar order, then replaces the
    /// block, deletes it when param is null, or inserts param. It returns null when the ElseIf
    /// keyword or the condition is missing, or when nothing changed. For example, for the children
    /// ElseIf, x &gt; 0, Then, terminator, terminator, block, the anchor moves to the second
    /// terminator, and the block after it is replaced.
    /// </summary>
    public virtual IBlockNode SetBlock(IBlockNode param) {
      // The using block ends the write lock on every exit, including the early returns below.
      using (WriteLockCookie.Create(IsPhysical())) {
        TreeElement anchor = null;
        TreeElement result = null;
        {
          // With no anchor yet the walk starts at the beginning, and the first filtered child must
          // be the ElseIf keyword or the method gives up.
          TreeElement current = GetNextFilteredChild(anchor);
          if (current == null) { return null; }
          if (current.type == TokenType.ELSEIF_KEYWORD) {
            anchor = current;
          } else {
            return null;
          }
        }
        {
          // A block may only follow a condition, so a missing or non-expression second child stops
          // the edit with no change.
          TreeElement current = GetNextFilteredChild(anchor);
          if (current == null) { return null; }
          // These are the same 30 kinds that CHILD_ROLE_0 holds, written out as comparisons.
          if (current.type == ElementType.OBJECT_CREATION_EXPRESSION || current.type == ElementType.LOGICAL_XOR_EXPRESSION || current.type == ElementType.UNARY_NEGATION_EXPRESSION || current.type == ElementType.INDEX_EXPRESSION || current.type == ElementType.CONCATENATION_EXPRESSION || current.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || current.type == ElementType.IS_EXPRESSION || current.type == ElementType.INTEGER_DIVISION_EXPRESSION || current.type == ElementType.PARENTHESIZED_EXPRESSION || current.type == ElementType.MODULUS_EXPRESSION || current.type == ElementType.LOGICAL_OR_EXPRESSION || current.type == ElementType.IS_NOT_EXPRESSION || current.type == ElementType.ADDRESS_OF_EXPRESSION || current.type == ElementType.RELATIONAL_EXPRESSION || current.type == ElementType.MULTIPLICATIVE_EXPRESSION || current.type == ElementType.EXPONENTIATION_EXPRESSION || current.type == ElementType.LOGICAL_NOT_EXPRESSION || current.type == ElementType.REFERENCE_EXPRESSION || current.type == ElementType.TYPE_OF_IS_EXPRESSION || current.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || current.type == ElementType.CAST_EXPRESSION || current.type == ElementType.LOGICAL_AND_EXPRESSION || current.type == ElementType.GET_TYPE_EXPRESSION || current.type == ElementType.SHIFT_EXPRESSION || current.type == ElementType.INSTANCE_EXPRESSION || current.type == ElementType.ARRAY_CREATION_EXPRESSION || current.type == ElementType.LITERAL_EXPRESSION || current.type == ElementType.ADDITIVE_EXPRESSION || current.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || current.type == ElementType.LIKE_EXPRESSION) {
            anchor = current;
          } else {
            return null;
          }
        }
        {
          // Then is optional: the anchor advances only if it is present, and otherwise stays on
          // the condition.
          TreeElement current = GetNextFilteredChild(anchor);
          if (current != null && current.type == TokenType.THEN_KEYWORD) {
            anchor = current;
          }
        }
        {
          // Skips all consecutive terminators so the block is placed after the last one. With
          // none, the anchor stays where it was.
          TreeElement current = GetNextFilteredChild(anchor);
          while (current != null && current.type == TokenType.LINE_TERMINATOR) {
            anchor = current;
            current = GetNextFilteredChild(anchor);
          }
        }
        {
          // Checks what sits in the block slot: nothing, an existing block, or some other child.
          TreeElement current = GetNextFilteredChild(anchor);
          if (current == null) {
            // add new child
            if (param == null) { return null; }
            // The node ends at the anchor, so the new block is appended after it.
            result = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, param);
          } else {
            // after skip
            if (current.type == ElementType.BLOCK) {
              // Replacing keeps the block's position. The returned node comes from ReplaceChild,
              // not param itself.
              if (param != null) {
                result = (TreeElement) ModificationUtil.ReplaceChild(current, param);
              } else {
                // Deletion leaves result null, so callers get null back after a removal.
                ModificationUtil.DeleteChild(current);
              }
            } else {
              if (param == null) { return null; }
              // An unrelated child occupies the slot, so param goes in front of it rather than
              // replacing it.
              result = (TreeElement) ModificationUtil.AddChildBefore(current, param);
            }
          }
        }
        return (IBlockNode) result;
      }
    }

    /// <summary>
    /// Sets the condition that directly follows the ElseIf keyword. Only that keyword is checked
    /// first, because the Then keyword and terminators come after the condition. Returns the
    /// inserted or replacing node, or null after a deletion, when the keyword is missing, or when
    /// param is null with nothing to delete.
    /// </summary>
    public virtual IExpression SetExpression(IExpression param) {
      using (WriteLockCookie.Create(IsPhysical())) {
        TreeElement anchor = null;
        TreeElement result = null;
        {
          TreeElement current = GetNextFilteredChild(anchor);
          if (current == null) { return null; }
          if (current.type == TokenType.ELSEIF_KEYWORD) {
            anchor = current;
          } else {
            return null;
          }
        }
        {
          // No skip loop is needed here, since the condition is the very next child after the
          // keyword.
          TreeElement current = GetNextFilteredChild(anchor);
          if (current == null) {
            // add new child
            if (param == null) { return null; }
            // Without a following child, the expression is appended right after the ElseIf
            // keyword.
            result = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, (ITreeNode) param);
          } else {
            // no skip
            if (current.type == ElementType.OBJECT_CREATION_EXPRESSION || current.type == ElementType.LOGICAL_XOR_EXPRESSION || current.type == ElementType.UNARY_NEGATION_EXPRESSION || current.type == ElementType.INDEX_EXPRESSION || current.type == ElementType.CONCATENATION_EXPRESSION || current.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || current.type == ElementType.IS_EXPRESSION || current.type == ElementType.INTEGER_DIVISION_EXPRESSION || current.type == ElementType.PARENTHESIZED_EXPRESSION || current.type == ElementType.MODULUS_EXPRESSION || current.type == ElementType.LOGICAL_OR_EXPRESSION || current.type == ElementType.IS_NOT_EXPRESSION || current.type == ElementType.ADDRESS_OF_EXPRESSION || current.type == ElementType.RELATIONAL_EXPRESSION || current.type == ElementType.MULTIPLICATIVE_EXPRESSION || current.type == ElementType.EXPONENTIATION_EXPRESSION || current.type == ElementType.LOGICAL_NOT_EXPRESSION || current.type == ElementType.REFERENCE_EXPRESSION || current.type == ElementType.TYPE_OF_IS_EXPRESSION || current.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || current.type == ElementType.CAST_EXPRESSION || current.type == ElementType.LOGICAL_AND_EXPRESSION || current.type == ElementType.GET_TYPE_EXPRESSION || current.type == ElementType.SHIFT_EXPRESSION || current.type == ElementType.INSTANCE_EXPRESSION || current.type == ElementType.ARRAY_CREATION_EXPRESSION || current.type == ElementType.LITERAL_EXPRESSION || current.type == ElementType.ADDITIVE_EXPRESSION || current.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || current.type == ElementType.LIKE_EXPRESSION) {
              if (param != null) {
                result = (TreeElement) ModificationUtil.ReplaceChild(current, (ITreeNode) param);
              } else {
                ModificationUtil.DeleteChild(current);
              }
            } else {
              // If the next child is not an expression, for instance a Then keyword, the new
              // condition is inserted before it, so the ordering ElseIf, condition, Then holds.
              if (param == null) { return null; }
              result = (TreeElement) ModificationUtil.AddChildBefore(current, (ITreeNode) param);
            }
          }
        }
        return (IExpression) result;
      }
    }

    /// <summary>
    /// Uses the same walk and outcomes as SetExpression but takes the node interface, so no cast to
    /// ITreeNode is needed.
    /// </summary>
    public virtual IExpressionNode SetExpressionNode(IExpressionNode param) {
      using (WriteLockCookie.Create(IsPhysical())) {
        TreeElement anchor = null;
        TreeElement result = null;
        {
          TreeElement current = GetNextFilteredChild(anchor);
          if (current == null) { return null; }
          if (current.type == TokenType.ELSEIF_KEYWORD) {
            anchor = current;
          } else {
            return null;
          }
        }
        {
          TreeElement current = GetNextFilteredChild(anchor);
          if (current == null) {
            // add new child
            if (param == null) { return null; }
            result = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, param);
          } else {
            // no skip
            if (current.type == ElementType.OBJECT_CREATION_EXPRESSION || current.type == ElementType.LOGICAL_XOR_EXPRESSION || current.type == ElementType.UNARY_NEGATION_EXPRESSION || current.type == ElementType.INDEX_EXPRESSION || current.type == ElementType.CONCATENATION_EXPRESSION || current.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || current.type == ElementType.IS_EXPRESSION || current.type == ElementType.INTEGER_DIVISION_EXPRESSION || current.type == ElementType.PARENTHESIZED_EXPRESSION || current.type == ElementType.MODULUS_EXPRESSION || current.type == ElementType.LOGICAL_OR_EXPRESSION || current.type == ElementType.IS_NOT_EXPRESSION || current.type == ElementType.ADDRESS_OF_EXPRESSION || current.type == ElementType.RELATIONAL_EXPRESSION || current.type == ElementType.MULTIPLICATIVE_EXPRESSION || current.type == ElementType.EXPONENTIATION_EXPRESSION || current.type == ElementType.LOGICAL_NOT_EXPRESSION || current.type == ElementType.REFERENCE_EXPRESSION || current.type == ElementType.TYPE_OF_IS_EXPRESSION || current.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || current.type == ElementType.CAST_EXPRESSION || current.type == ElementType.LOGICAL_AND_EXPRESSION || current.type == ElementType.GET_TYPE_EXPRESSION || current.type == ElementType.SHIFT_EXPRESSION || current.type == ElementType.INSTANCE_EXPRESSION || current.type == ElementType.ARRAY_CREATION_EXPRESSION || current.type == ElementType.LITERAL_EXPRESSION || current.type == ElementType.ADDITIVE_EXPRESSION || current.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || current.type == ElementType.LIKE_EXPRESSION) {
              if (param != null) {
                result = (TreeElement) ModificationUtil.ReplaceChild(current, param);
              } else {
                ModificationUtil.DeleteChild(current);
              }
            } else {
              if (param == null) { return null; }
              result = (TreeElement) ModificationUtil.AddChildBefore(current, param);
            }
          }
        }
        return (IExpressionNode) result;
      }
    }

    /// <summary>
    /// Returns a fixed interface label, not the statement's source text.
    /// </summary>
    public override string ToString() {
      return "IElseIfStatement";
    }

    /// <summary>
    /// Fills the expression-kind set once, before any instance can call GetChildRole.
    /// </summary>
    static ElseIfStatementStub() {
      CHILD_ROLE_0 = new NodeTypeSet(ElementType.ADDITIVE_EXPRESSION, ElementType.ADDRESS_OF_EXPRESSION, ElementType.ARRAY_CREATION_EXPRESSION, ElementType.BUILT_IN_TYPE_NAME_EXPRESSION, ElementType.CAST_EXPRESSION, ElementType.CONCATENATION_EXPRESSION, ElementType.DICTIONARY_ACCESS_EXPRESSION, ElementType.EXPONENTIATION_EXPRESSION, ElementType.GET_TYPE_EXPRESSION, ElementType.INDEX_EXPRESSION, ElementType.INSTANCE_EXPRESSION, ElementType.INTEGER_DIVISION_EXPRESSION, ElementType.IS_EXPRESSION, ElementType.IS_NOT_EXPRESSION, ElementType.LIKE_EXPRESSION, ElementType.LITERAL_EXPRESSION, ElementType.LOGICAL_AND_EXPRESSION, ElementType.LOGICAL_NOT_EXPRESSION, ElementType.LOGICAL_OR_EXPRESSION, ElementType.LOGICAL_XOR_EXPRESSION, ElementType.MODULUS_EXPRESSION, ElementType.MULTIPLICATIVE_EXPRESSION, ElementType.NAMESPACE_PREFIX_EXPRESSION, ElementType.OBJECT_CREATION_EXPRESSION, ElementType.PARENTHESIZED_EXPRESSION, ElementType.REFERENCE_EXPRESSION, ElementType.RELATIONAL_EXPRESSION, ElementType.SHIFT_EXPRESSION, ElementType.TYPE_OF_IS_EXPRESSION, ElementType.UNARY_NEGATION_EXPRESSION);
    }

    /// <summary>
    /// Assigned only in the static constructor above, so it is never null when read.
    /// </summary>
    private static readonly NodeTypeSet CHILD_ROLE_0;
  }

  /// <summary>
  /// Node for an Else preprocessor directive with two roles, the sharp sign and the Else keyword,
  /// and with read access only.
  /// </summary>
  internal class ElsePreprocessorDirectiveStub : VBPreprocessorElementBase, IElsePreprocessorDirectiveNode {
    public const short SHARP = 101;
    public const short ELSE_KEYWORD = 102;

    internal ElsePreprocessorDirectiveStub() : base(ElementType.ELSE_PREPROCESSOR_DIRECTIVE) {}

    public override void Accept(TreeNodeVisitor visitor) {
      visitor.VisitElsePreprocessorDirectiveNode(this);
    }

    /// <summary>
    /// Any child other than the Else keyword or sharp token gets role 0.
    /// </summary>
    public override short GetChildRole(TreeElement child) {
      if (child.type == (NodeType) TokenType.ELSE_KEYWORD) {
        return ELSE_KEYWORD;
      }
      if (child.type == (NodeType) TokenType.SHARP) {
        return SHARP;
      }
      return 0;
    }

    public ITokenNode ElseKeyword { get {
      return (ITokenNode) FindChildByRole(ELSE_KEYWORD);
    }
    }

    public ITokenNode Sharp { get {
      return (ITokenNode) FindChildByRole(SHARP);
    }
    }

    public override string ToString() {
      return "IElsePreprocessorDirective";
    }

  }

  /// <summary>
  /// Node for the Next keyword followed by comma-separated loop variable expressions.
  /// </summary>
  internal class NextClauseStub : VBCompositeElement, INextClauseNode {
    public virtual IExpressionNode AddNextExpressionAfter(IExpressionNode param, IExpressionNode anchor) {
      throw new System.NotImplementedException("AddNextExpressionAfter");
    }

    public virtual IExpressionNode AddNextExpressionBefore(IExpressionNode param, IExpressionNode anchor) {
      throw new System.NotImplementedException("AddNextExpressionBefore");
    }

    public virtual void RemoveNextExpression(IExpressionNode param) {
      throw new System.NotImplementedException("RemoveNextExpression");
    }


    /// <summary>
    /// Comma role numbers match those of ArgumentListStub, but roles are only compared within one
    /// node.
    /// </summary>
    public const short VB_KEYWORD = 20;
    public const short NEXT_EXPR = 102;
    public const short VB_COMMA = 5;

    internal NextClauseStub() : base(ElementType.NEXT_CLAUSE) {}

    public override void Accept(TreeNodeVisitor visitor) {
      visitor.VisitNextClauseNode(this);
    }

    /// <summary>
    /// Commas and the Next keyword are checked before the expression set, and anything else gets
    /// role 0.
    /// </summary>
    public override short GetChildRole(TreeElement child) {
      if (child.type == (NodeType) TokenType.COMMA) {
        return VB_COMMA;
      }
      if (child.type == (NodeType) TokenType.NEXT_KEYWORD) {
        return VB_KEYWORD;
      }
      if (CHILD_ROLE_0[child.type]) {
        return NEXT_EXPR;
      }
      return 0;
    }

    public ITokenNode[] Comma { get {
      return (ITokenNode[]) FindChildrenByRole(VB_COMMA, EmptyArrays.EMPTY_ITokenNode);
    }
    }

    /// <summary>
    /// Returns every expression child, one for each variable named after Next.
    /// </summary>
    public IExpressionNode[] NextExpressions { get {
      return (IExpressionNode[]) FindChildrenByRole(NEXT_EXPR, EmptyArrays.EMPTY_IExpressionNode);
    }
    }

    public ITokenNode NextKeyword { get {
      return (ITokenNode) FindChildByRole(VB_KEYWORD);
    }
    }

    public override string ToString() {
      return "INextClause";
    }

    /// <summary>
    /// Same 30 expression kinds as the ElseIf condition set, filled once per type.
    /// </summary>
    static NextClauseStub() {
      CHILD_ROLE_0 = new NodeTypeSet(ElementType.ADDITIVE_EXPRESSION, ElementType.ADDRESS_OF_EXPRESSION, ElementType.ARRAY_CREATION_EXPRESSION, ElementType.BUILT_IN_TYPE_NAME_EXPRESSION, ElementType.CAST_EXPRESSION, ElementType.CONCATENATION_EXPRESSION, ElementType.DICTIONARY_ACCESS_EXPRESSION, ElementType.EXPONENTIATION_EXPRESSION, ElementType.GET_TYPE_EXPRESSION, ElementType.INDEX_EXPRESSION, ElementType.INSTANCE_EXPRESSION, ElementType.INTEGER_DIVISION_EXPRESSION, ElementType.IS_EXPRESSION, ElementType.IS_NOT_EXPRESSION, ElementType.LIKE_EXPRESSION, ElementType.LITERAL_EXPRESSION, ElementType.LOGICAL_AND_EXPRESSION, ElementType.LOGICAL_NOT_EXPRESSION, ElementType.LOGICAL_OR_EXPRESSION, ElementType.LOGICAL_XOR_EXPRESSION, ElementType.MODULUS_EXPRESSION, ElementType.MULTIPLICATIVE_EXPRESSION, ElementType.NAMESPACE_PREFIX_EXPRESSION, ElementType.OBJECT_CREATION_EXPRESSION, ElementType.PARENTHESIZED_EXPRESSION, ElementType.REFERENCE_EXPRESSION, ElementType.RELATIONAL_EXPRESSION, ElementType.SHIFT_EXPRESSION, ElementType.TYPE_OF_IS_EXPRESSION, ElementType.UNARY_NEGATION_EXPRESSION);
    }

    private static readonly NodeTypeSet CHILD_ROLE_0;
  }

  /// <summary>
  /// Node for a parenthesized, comma-separated argument list.
  /// </summary>
  internal class ArgumentListStub : VBCompositeElement, IArgumentListNode {
    public virtual IArgumentNode AddArgumentAfter(IArgumentNode param, IArgumentNode anchor) {
      throw new System.NotImplementedException("AddArgumentAfter");
    }

    public virtual IArgumentNode AddArgumentBefore(IArgumentNode param, IArgumentNode anchor) {
      throw new System.NotImplementedException("AddArgumentBefore");
    }

    public virtual void RemoveArgument(IArgumentNode param) {
      throw new System.NotImplementedException("RemoveArgument");
    }


    public const short VB_LPARENTH = 7;
    public const short VB_RPARENTH = 8;
    public const short VB_ARGUMENT = 28;
    public const short VB_COMMA = 5;

    internal ArgumentListStub() : base(ElementType.ARGUMENT_LIST) {}

    public override void Accept(TreeNodeVisitor visitor) {
      visitor.VisitArgumentListNode(this);
    }

    /// <summary>
    /// Parentheses and commas are token roles, arguments come from the set of three argument kinds,
    /// and any other child gets role 0.
    /// </summary>
    public override short GetChildRole(TreeElement child) {
      if (child.type == (NodeType) TokenType.RPARENTH) {
        return VB_RPARENTH;
      }
      if (child.type == (NodeType) TokenType.COMMA) {
        return VB_COMMA;
      }
      if (child.type == (NodeType) TokenType.LPARENTH) {
        return VB_LPARENTH;
      }
      if (CHILD_ROLE_0[child.type]) {
        return VB_ARGUMENT;
      }
      return 0;
    }

    /// <summary>
    /// Empty, named and positional arguments all share one role, so this returns them together in a
    /// single array.
    /// </summary>
    public IArgumentNode[] Arguments { get {
      return (IArgumentNode[]) FindChildrenByRole(VB_ARGUMENT, EmptyArrays.EMPTY_IArgumentNode);
    }
    }

    public ITokenNode[] Comma { get {
      return (ITokenNode[]) FindChildrenByRole(VB_COMMA, EmptyArrays.EMPTY_ITokenNode);
    }
    }

    /// <summary>
    /// LPar and RPar each return one child, looked up by its own role.
    /// </summary>
    public ITokenNode LPar { get {
      return (ITokenNode) FindChildByRole(VB_LPARENTH);
    }
    }

    public ITokenNode RPar { get {
      return (ITokenNode) FindChildByRole(VB_RPARENTH);
    }
    }

    public override string ToString() {
      return "IArgumentList";
    }

    static ArgumentListStub() {
      // Only these three argument kinds fill the argument role, and the set is built once per
      // type.
      CHILD_ROLE_0 = new NodeTypeSet(ElementType.EMPTY_ARGUMENT, ElementType.NAMED_ARGUMENT, ElementType.POSITIONAL_ARGUMENT);
    }

    private static readonly NodeTypeSet CHILD_ROLE_0;
  }
}
