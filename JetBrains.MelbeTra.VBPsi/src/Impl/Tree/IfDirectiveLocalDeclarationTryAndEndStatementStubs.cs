/*
 * Tree nodes for the #If preprocessor directive and for local declaration, Try and End statements
 * in Visual Basic, each tagging its children with short role codes and exposing typed accessors
 * over them. GetChildRole maps a child's token or element type to a role, and the getters find
 * children by that role through FindChildByRole or FindChildrenByRole, so the role constants, the
 * literal numbers in GetChildRole and the getters must stay in step. SetExpression and SetBlock
 * walk the filtered children in grammar order from the start of the node to locate their slot,
 * then replace, delete or insert under a write-lock cookie.
 */
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.ExtensionsAPI;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
using JetBrains.MelbeTra.Shell;

namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
  /// <summary>
  /// Node for a #If directive, laid out as '#', 'If', a condition expression and 'Then'; it accepts
  /// only a TreeNodeVisitor, with no ElementVisitor overload as the statement nodes below have.
  /// </summary>
  internal class IfPreprocessorDirectiveStub : VBPreprocessorElementBase, IIfPreprocessorDirectiveNode
  {
    internal IfPreprocessorDirectiveStub() : base(ElementType.IF_PREPROCESSOR_DIRECTIVE) { }

    public override void Accept(TreeNodeVisitor visitor) { visitor.VisitIfPreprocessorDirectiveNode(this); }

    /// <summary>
    /// Role codes for this node's children; GetChildRole returns these same numbers as literals, so
    /// changing a constant here without changing the matching return leaves the getters unable to
    /// find that child.
    /// </summary>
    public const short SHARP = 101;
    public const short IF_KEYWORD = 102;
    public const short EXPRESSION = 103;
    public const short THEN_KEYWORD = 104;

    /// <summary>
    /// Token checks run before the expression-set lookup, and any child matching none of them gets
    /// role 0, which no getter asks for, so it stays invisible to the accessors.
    /// </summary>
    public override short GetChildRole(TreeElement child)
    {
      if (child.type == TokenType.THEN_KEYWORD) return 104;
      if (child.type == TokenType.IF_KEYWORD) return 102;
      if (child.type == TokenType.SHARP) return 101;
      // Any of the expression element types in CHILD_ROLE_0 counts as the condition, so '#If A And
      // B Then' resolves its LOGICAL_AND_EXPRESSION child to role 103.
      if (CHILD_ROLE_0[child.type]) return 103;
      return 0;
    }

    /// <summary>
    /// The thirty expression element types that may stand as the directive's condition; the long
    /// type test in SetExpression lists the same thirty, and adding a type to only one of them
    /// makes the Expression getter and SetExpression disagree about which child is the condition.
    /// </summary>
    private static readonly NodeTypeSet CHILD_ROLE_0 = new NodeTypeSet(
                  ElementType.ADDITIVE_EXPRESSION,
      ElementType.ADDRESS_OF_EXPRESSION,
      ElementType.ARRAY_CREATION_EXPRESSION,
      ElementType.BUILT_IN_TYPE_NAME_EXPRESSION,
      ElementType.CAST_EXPRESSION,
      ElementType.CONCATENATION_EXPRESSION,
      ElementType.DICTIONARY_ACCESS_EXPRESSION,
      ElementType.EXPONENTIATION_EXPRESSION,
      ElementType.GET_TYPE_EXPRESSION,
      ElementType.INDEX_EXPRESSION,
      ElementType.INSTANCE_EXPRESSION,
      ElementType.INTEGER_DIVISION_EXPRESSION,
      ElementType.IS_EXPRESSION,
      ElementType.IS_NOT_EXPRESSION,
      ElementType.LIKE_EXPRESSION,
      ElementType.LITERAL_EXPRESSION,
      ElementType.LOGICAL_AND_EXPRESSION,
      ElementType.LOGICAL_NOT_EXPRESSION,
      ElementType.LOGICAL_OR_EXPRESSION,
      ElementType.LOGICAL_XOR_EXPRESSION,
      ElementType.MODULUS_EXPRESSION,
      ElementType.MULTIPLICATIVE_EXPRESSION,
      ElementType.NAMESPACE_PREFIX_EXPRESSION,
      ElementType.OBJECT_CREATION_EXPRESSION,
      ElementType.PARENTHESIZED_EXPRESSION,
      ElementType.REFERENCE_EXPRESSION,
      ElementType.RELATIONAL_EXPRESSION,
      ElementType.SHIFT_EXPRESSION,
      ElementType.TYPE_OF_IS_EXPRESSION,
      ElementType.UNARY_NEGATION_EXPRESSION);

    /// <summary>
    /// Each getter casts through object to the interface type and yields whatever FindChildByRole
    /// returns for that role.
    /// </summary>
    public IExpressionNode Expression { get { return (IExpressionNode)(object) FindChildByRole(EXPRESSION); } }
    public ITokenNode IfKeyword { get { return (ITokenNode)(object) FindChildByRole(IF_KEYWORD); } }
    public ITokenNode Sharp { get { return (ITokenNode)(object) FindChildByRole(SHARP); } }
    public ITokenNode ThenKeyword { get { return (ITokenNode)(object) FindChildByRole(THEN_KEYWORD); } }

    /// <summary>
    /// Places param as the condition, replacing an existing expression, removing it when param is
    /// null, or inserting it when none is present, and returns the node now in the tree.
    /// </summary>
    public virtual IExpressionNode SetExpression(IExpressionNode param)
    {
      // The write-lock cookie, created from whether this node is physical, is held for every step
      // of the edit and released when the using block ends.
      using (WriteLockCookie.Create(IsPhysical()))
      {
        TreeElement anchor = null;
        TreeElement replacedChild = null;
        // The walk starts from a null anchor so the first filtered child is read; unless the
        // children begin with '#' then 'If', the method returns null and changes nothing.
        TreeElement firstChild = GetNextFilteredChild(anchor);
        if (firstChild == null) return null;
        if (firstChild.type == TokenType.SHARP)
          anchor = firstChild;
        else
          return null;
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild == null) return null;
        if (firstChild.type == TokenType.IF_KEYWORD)
          anchor = firstChild;
        else
          return null;
        // Three cases follow for the child after 'If': nothing at all, so param is appended after
        // 'If'; an expression, so it is replaced or deleted; anything else, such as 'Then', so
        // param goes before it.
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild == null)
        {
          // With no slot and nothing to put there, there is nothing to do, so null is returned.
          if (param == null) return null;
          replacedChild = anchor = (TreeElement)ModificationUtil.AddChildAfter(this, anchor, param);
        }
        else if (firstChild.type == ElementType.ADDITIVE_EXPRESSION || firstChild.type == ElementType.ADDRESS_OF_EXPRESSION || firstChild.type == ElementType.ARRAY_CREATION_EXPRESSION || firstChild.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || firstChild.type == ElementType.CAST_EXPRESSION || firstChild.type == ElementType.CONCATENATION_EXPRESSION || firstChild.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || firstChild.type == ElementType.EXPONENTIATION_EXPRESSION || firstChild.type == ElementType.GET_TYPE_EXPRESSION || firstChild.type == ElementType.INDEX_EXPRESSION || firstChild.type == ElementType.INSTANCE_EXPRESSION || firstChild.type == ElementType.INTEGER_DIVISION_EXPRESSION || firstChild.type == ElementType.IS_EXPRESSION || firstChild.type == ElementType.IS_NOT_EXPRESSION || firstChild.type == ElementType.LIKE_EXPRESSION || firstChild.type == ElementType.LITERAL_EXPRESSION || firstChild.type == ElementType.LOGICAL_AND_EXPRESSION || firstChild.type == ElementType.LOGICAL_NOT_EXPRESSION || firstChild.type == ElementType.LOGICAL_OR_EXPRESSION || firstChild.type == ElementType.LOGICAL_XOR_EXPRESSION || firstChild.type == ElementType.MODULUS_EXPRESSION || firstChild.type == ElementType.MULTIPLICATIVE_EXPRESSION || firstChild.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || firstChild.type == ElementType.OBJECT_CREATION_EXPRESSION || firstChild.type == ElementType.PARENTHESIZED_EXPRESSION || firstChild.type == ElementType.REFERENCE_EXPRESSION || firstChild.type == ElementType.RELATIONAL_EXPRESSION || firstChild.type == ElementType.SHIFT_EXPRESSION || firstChild.type == ElementType.TYPE_OF_IS_EXPRESSION || firstChild.type == ElementType.UNARY_NEGATION_EXPRESSION)
        {
          // With param given, ReplaceChild swaps it in and its result is what the method returns;
          // with param null the expression is deleted and replacedChild stays null, so a removal
          // returns null.
          if (param != null)
            replacedChild = anchor = (TreeElement)ModificationUtil.ReplaceChild(firstChild, param);
          else
          {
            anchor = GetNextFilteredChild(firstChild);
            ModificationUtil.DeleteChild(firstChild);
          }
        }
        else
        {
          // Here the condition is missing, for example '#If Then': the next child is 'Then', so
          // param is inserted before it, giving '#If X Then'; a null param leaves the node
          // unchanged.
          if (param == null) return null;
          replacedChild = (TreeElement)ModificationUtil.AddChildBefore(firstChild, param);
          anchor = firstChild;
        }
        // Returns the inserted or replacement node, or null after a deletion.
        return (IExpressionNode)(object) replacedChild;
      }
    }

    public override string ToString() { return "IIfPreprocessorDirective"; }
  }

  /// <summary>
  /// Node for a local declaration statement: a leading keyword, then one or more declaration lists
  /// separated by commas.
  /// </summary>
  internal class LocalDeclarationStatementStub : VBCompositeElement, ILocalDeclarationStatementNode, ILocalDeclarationStatement
  {
    public virtual JetBrains.MelbeTra.VB.Psi.ILocalDeclarationListNode AddDeclarationListAfter(JetBrains.MelbeTra.VB.Psi.ILocalDeclarationListNode param, JetBrains.MelbeTra.VB.Psi.ILocalDeclarationListNode anchor) {
      throw new System.NotImplementedException("AddDeclarationListAfter");
    }

    public virtual JetBrains.MelbeTra.VB.Psi.ILocalDeclarationListNode AddDeclarationListBefore(JetBrains.MelbeTra.VB.Psi.ILocalDeclarationListNode param, JetBrains.MelbeTra.VB.Psi.ILocalDeclarationListNode anchor) {
      throw new System.NotImplementedException("AddDeclarationListBefore");
    }

    public virtual void RemoveDeclarationList(JetBrains.MelbeTra.VB.Psi.ILocalDeclarationListNode param) {
      throw new System.NotImplementedException("RemoveDeclarationList");
    }


    internal LocalDeclarationStatementStub() : base(ElementType.LOCAL_DECLARATION_STATEMENT) { }

    public override void Accept(ElementVisitor visitor) { visitor.VisitLocalDeclarationStatement(this); }
    public override void Accept(TreeNodeVisitor visitor) { visitor.VisitLocalDeclarationStatementNode(this); }

    /// <summary>
    /// Role codes; KEYWORD is shared by three different tokens, and VB_COMMA uses 5 rather than a
    /// number in the 101 range.
    /// </summary>
    public const short KEYWORD = 101;
    public const short LOCAL_DECL_LIST = 104;
    public const short VB_COMMA = 5;

    /// <summary>
    /// Const, Dim and Static all map to role 101, so Keyword yields whichever of them the statement
    /// starts with; a statement such as 'Dim a, b' gets two LOCAL_DECLARATION_LIST children split
    /// by one COMMA.
    /// </summary>
    public override short GetChildRole(TreeElement child)
    {
      if (child.type == TokenType.CONST_KEYWORD) return 101;
      if (child.type == ElementType.LOCAL_DECLARATION_LIST) return 104;
      if (child.type == TokenType.COMMA) return 5;
      if (child.type == TokenType.DIM_KEYWORD) return 101;
      if (child.type == TokenType.STATIC_KEYWORD) return 101;
      return 0;
    }

    /// <summary>
    /// Array getters return every child with the role, falling back to the shared empty array when
    /// none match rather than returning null.
    /// </summary>
    public ITokenNode[] Comma { get { return (ITokenNode[]) (object) FindChildrenByRole(VB_COMMA, EmptyArrays.EMPTY_ITokenNode); } }
    public ILocalDeclarationListNode[] DeclarationLists { get { return (ILocalDeclarationListNode[]) (object) FindChildrenByRole(LOCAL_DECL_LIST, EmptyArrays.EMPTY_ILocalDeclarationListNode); } }
    public ITokenNode Keyword { get { return (ITokenNode) (object) FindChildByRole(KEYWORD); } }

    public override string ToString() { return "ILocalDeclarationStatement"; }
  }

  /// <summary>
  /// Node for a Try statement: 'Try', line terminators, a body block, any Catch and Finally
  /// statements, and 'End Try'.
  /// </summary>
  internal class TryStatementStub : VBCompositeElement, ITryStatementNode, ITryStatement
  {
    public virtual ICatchStatement AddCatchStatementAfter(ICatchStatement param, ICatchStatement anchor) {
      throw new System.NotImplementedException("AddCatchStatementAfter");
    }

    public virtual ICatchStatement AddCatchStatementBefore(ICatchStatement param, ICatchStatement anchor) {
      throw new System.NotImplementedException("AddCatchStatementBefore");
    }

    public virtual IFinallyStatement AddFinallyStatementAfter(IFinallyStatement param, IFinallyStatement anchor) {
      throw new System.NotImplementedException("AddFinallyStatementAfter");
    }

    public virtual IFinallyStatement AddFinallyStatementBefore(IFinallyStatement param, IFinallyStatement anchor) {
      throw new System.NotImplementedException("AddFinallyStatementBefore");
    }

    public virtual void RemoveCatchStatement(ICatchStatement param) {
      throw new System.NotImplementedException("RemoveCatchStatement");
    }

    public virtual void RemoveFinallyStatement(IFinallyStatement param) {
      throw new System.NotImplementedException("RemoveFinallyStatement");
    }


    public virtual ICatchStatementNode AddCatchStatementsNodeAfter(ICatchStatementNode param, ICatchStatementNode anchor) {
      throw new System.NotImplementedException("AddCatchStatementsNodeAfter");
    }

    public virtual ICatchStatementNode AddCatchStatementsNodeBefore(ICatchStatementNode param, ICatchStatementNode anchor) {
      throw new System.NotImplementedException("AddCatchStatementsNodeBefore");
    }

    public virtual IFinallyStatementNode AddFinallyStatementsNodeAfter(IFinallyStatementNode param, IFinallyStatementNode anchor) {
      throw new System.NotImplementedException("AddFinallyStatementsNodeAfter");
    }

    public virtual IFinallyStatementNode AddFinallyStatementsNodeBefore(IFinallyStatementNode param, IFinallyStatementNode anchor) {
      throw new System.NotImplementedException("AddFinallyStatementsNodeBefore");
    }

    public virtual void RemoveCatchStatementsNode(ICatchStatementNode param) {
      throw new System.NotImplementedException("RemoveCatchStatementsNode");
    }

    public virtual void RemoveFinallyStatementsNode(IFinallyStatementNode param) {
      throw new System.NotImplementedException("RemoveFinallyStatementsNode");
    }


    internal TryStatementStub() : base(ElementType.TRY_STATEMENT) { }

    public override void Accept(ElementVisitor visitor) { visitor.VisitTryStatement(this); }
    public override void Accept(TreeNodeVisitor visitor) { visitor.VisitTryStatementNode(this); }

    /// <summary>
    /// Role codes scoped to this parent; VB_KEYWORD and VB_END_DECLARATION reuse the numbers 20 and
    /// 40 that other node classes also use, since a role only has meaning within its parent.
    /// </summary>
    public const short VB_KEYWORD = 20;
    public const short LINE_TERMINATOR = 102;
    public const short VB_BLOCK = 39;
    public const short CATCH_STMT = 105;
    public const short FINALLY_STMT = 106;
    public const short VB_END_DECLARATION = 40;

    /// <summary>
    /// Each child type maps to exactly one role, and types not listed, such as other tokens, get 0.
    /// </summary>
    public override short GetChildRole(TreeElement child)
    {
      if (child.type == TokenType.END_TRY) return 40;
      if (child.type == ElementType.FINALLY_STATEMENT) return 106;
      if (child.type == ElementType.CATCH_STATEMENT) return 105;
      if (child.type == TokenType.LINE_TERMINATOR) return 102;
      if (child.type == ElementType.BLOCK) return 39;
      if (child.type == TokenType.TRY_KEYWORD) return 20;
      return 0;
    }

    public IBlockNode Block { get { return (IBlockNode) (object) FindChildByRole(VB_BLOCK); } }
    /// <summary>
    /// Catch and Finally children are each exposed twice over the same role, once as the statement
    /// interface and once as the node interface, so both arrays hold the same elements.
    /// </summary>
    public ICatchStatement[] CatchStatements { get { return (ICatchStatement[]) (object) FindChildrenByRole(CATCH_STMT, EmptyArrays.EMPTY_ICatchStatement); } }
    public ICatchStatementNode[] CatchStatementsNode { get { return (ICatchStatementNode[]) (object) FindChildrenByRole(CATCH_STMT, EmptyArrays.EMPTY_ICatchStatementNode); } }
    public ITokenNode EndTry { get { return (ITokenNode) (object) FindChildByRole(VB_END_DECLARATION); } }
    public IFinallyStatement[] FinallyStatements { get { return (IFinallyStatement[]) (object) FindChildrenByRole(FINALLY_STMT, EmptyArrays.EMPTY_IFinallyStatement); } }
    public IFinallyStatementNode[] FinallyStatementsNode { get { return (IFinallyStatementNode[]) (object) FindChildrenByRole(FINALLY_STMT, EmptyArrays.EMPTY_IFinallyStatementNode); } }
    public ITokenNode TryKeyword { get { return (ITokenNode) (object) FindChildByRole(VB_KEYWORD); } }
    public ITokenNode[] lineTerminator { get { return (ITokenNode[]) (object) FindChildrenByRole(LINE_TERMINATOR, EmptyArrays.EMPTY_ITokenNode); } }

    /// <summary>
    /// Places param as the Try body, replacing an existing BLOCK, deleting it when param is null,
    /// or inserting one where it is missing, and returns the node now in the tree.
    /// </summary>
    public virtual IBlockNode SetBlock(IBlockNode param)
    {
      using (WriteLockCookie.Create(IsPhysical()))
      {
        TreeElement anchor = null;
        TreeElement replacedChild = null;
        TreeElement firstChild = GetNextFilteredChild(anchor);
        if (firstChild == null) return null;
        if (firstChild.type == TokenType.TRY_KEYWORD)
          anchor = firstChild;
        else
          return null;
        // Skips the run of line terminators after 'Try': the first pass re-reads the same
        // terminator from the unchanged anchor and adopts it, and each later pass moves one
        // further; with two terminators the anchor ends on the second, and the pass that sees the
        // block breaks out.
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild != null)
          if (firstChild.type == TokenType.LINE_TERMINATOR)
            while (firstChild.type == TokenType.LINE_TERMINATOR)
            {
              firstChild = GetNextFilteredChild(anchor);
              if (firstChild == null) return null;
              if (firstChild.type == TokenType.LINE_TERMINATOR)
                anchor = firstChild;
              else
                break;
            }

        // Reads again from the final anchor, so this yields the first child after 'Try' and its
        // terminators, the same child the loop stopped on.
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild == null)
        {
          if (param == null) return null;
          replacedChild = anchor = (TreeElement)ModificationUtil.AddChildAfter(this, anchor, param);
        }
        else if (firstChild.type == ElementType.BLOCK)
        {
          // An existing BLOCK is swapped for param, or deleted when param is null, in which case
          // null is returned.
          if (param != null)
            replacedChild = anchor = (TreeElement)ModificationUtil.ReplaceChild(firstChild, param);
          else
          {
            anchor = GetNextFilteredChild(firstChild);
            ModificationUtil.DeleteChild(firstChild);
          }
        }
        else
        {
          // No block yet, as in 'Try' followed straight by a Catch: the next child is the Catch
          // statement or 'End Try', so param is inserted before it and returned.
          if (param == null) return null;
          replacedChild = (TreeElement)ModificationUtil.AddChildBefore(firstChild, param);
          anchor = firstChild;
        }
        return (IBlockNode)(object) replacedChild;
      }
    }

    public override string ToString() { return "ITryStatement"; }
  }

  /// <summary>
  /// Node for a bare End statement whose only recognised child is the End keyword.
  /// </summary>
  internal class EndStatementStub : VBCompositeElement, IEndStatementNode, IEndStatement
  {
    internal EndStatementStub() : base(ElementType.END_STATEMENT) { }

    public override void Accept(ElementVisitor visitor) { visitor.VisitEndStatement(this); }
    public override void Accept(TreeNodeVisitor visitor) { visitor.VisitEndStatementNode(this); }

    public const short VB_KEYWORD = 20;

    /// <summary>
    /// END_KEYWORD is the only type given a role; every other child returns 0, so EndKeyword finds
    /// only that token.
    /// </summary>
    public override short GetChildRole(TreeElement child)
    {
      if (child.type == TokenType.END_KEYWORD) return 20;
      return 0;
    }

    public ITokenNode EndKeyword { get { return (ITokenNode) (object) FindChildByRole(VB_KEYWORD); } }

    public override string ToString() { return "IEndStatement"; }
  }
}
