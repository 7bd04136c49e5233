/*
 * Gives a Visual Basic If statement tree node its child roles, typed accessors and setters for the
 * condition and block. GetChildRole tags each child with one of the role constants, and the
 * property getters read children back through FindChildByRole or FindChildrenByRole with those
 * same constants. Statements on a single-line If get a role only by walking the child list from
 * the If keyword, so their role depends on where they sit after Then or Else. SetBlock,
 * SetExpression and SetExpressionNode walk the children in the fixed order If, condition, Then,
 * line terminators, then edit the tree through ModificationUtil while a WriteLockCookie is held.
 * CHILD_ROLE_0, built once in the static constructor, is the shared set of expression types used
 * for the condition.
 */
#pragma warning disable 108

using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
using JetBrains.MelbeTra.Shell;

namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
  /// <summary>
  /// Tree node for an If statement; its element type is IF_STATEMENT, which IsStatement also
  /// accepts, so a nested If counts as a statement inside another If's single-line sequence.
  /// </summary>
  internal class IfStatementStub : VBCompositeElement, IIfStatementNode, IStatementNode, IVBTreeNode, ITreeNode, IIfStatement, IStatement, IVBElement, IElement
  {
    public virtual JetBrains.MelbeTra.VB.Psi.IElseIfStatementNode AddElseIfStatementAfter(JetBrains.MelbeTra.VB.Psi.IElseIfStatementNode param, JetBrains.MelbeTra.VB.Psi.IElseIfStatementNode anchor) {
      throw new System.NotImplementedException("AddElseIfStatementAfter");
    }

    public virtual JetBrains.MelbeTra.VB.Psi.IElseIfStatementNode AddElseIfStatementBefore(JetBrains.MelbeTra.VB.Psi.IElseIfStatementNode param, JetBrains.MelbeTra.VB.Psi.IElseIfStatementNode anchor) {
      throw new System.NotImplementedException("AddElseIfStatementBefore");
    }

    public virtual JetBrains.MelbeTra.VB.Psi.IElseStatementNode AddElseStatementAfter(JetBrains.MelbeTra.VB.Psi.IElseStatementNode param, JetBrains.MelbeTra.VB.Psi.IElseStatementNode anchor) {
      throw new System.NotImplementedException("AddElseStatementAfter");
    }

    public virtual JetBrains.MelbeTra.VB.Psi.IElseStatementNode AddElseStatementBefore(JetBrains.MelbeTra.VB.Psi.IElseStatementNode param, JetBrains.MelbeTra.VB.Psi.IElseStatementNode anchor) {
      throw new System.NotImplementedException("AddElseStatementBefore");
    }

    public virtual JetBrains.MelbeTra.VB.Psi.IStatementNode AddElseStmtSeqAfter(JetBrains.MelbeTra.VB.Psi.IStatementNode param, JetBrains.MelbeTra.VB.Psi.IStatementNode anchor) {
      throw new System.NotImplementedException("AddElseStmtSeqAfter");
    }

    public virtual JetBrains.MelbeTra.VB.Psi.IStatementNode AddElseStmtSeqBefore(JetBrains.MelbeTra.VB.Psi.IStatementNode param, JetBrains.MelbeTra.VB.Psi.IStatementNode anchor) {
      throw new System.NotImplementedException("AddElseStmtSeqBefore");
    }

    public virtual JetBrains.MelbeTra.VB.Psi.IStatementNode AddIfStmtSeqAfter(JetBrains.MelbeTra.VB.Psi.IStatementNode param, JetBrains.MelbeTra.VB.Psi.IStatementNode anchor) {
      throw new System.NotImplementedException("AddIfStmtSeqAfter");
    }

    public virtual JetBrains.MelbeTra.VB.Psi.IStatementNode AddIfStmtSeqBefore(JetBrains.MelbeTra.VB.Psi.IStatementNode param, JetBrains.MelbeTra.VB.Psi.IStatementNode anchor) {
      throw new System.NotImplementedException("AddIfStmtSeqBefore");
    }

    public virtual void RemoveElseIfStatement(JetBrains.MelbeTra.VB.Psi.IElseIfStatementNode param) {
      throw new System.NotImplementedException("RemoveElseIfStatement");
    }

    public virtual void RemoveElseStatement(JetBrains.MelbeTra.VB.Psi.IElseStatementNode param) {
      throw new System.NotImplementedException("RemoveElseStatement");
    }

    public virtual void RemoveElseStmtSeq(JetBrains.MelbeTra.VB.Psi.IStatementNode param) {
      throw new System.NotImplementedException("RemoveElseStmtSeq");
    }

    public virtual void RemoveIfStmtSeq(JetBrains.MelbeTra.VB.Psi.IStatementNode param) {
      throw new System.NotImplementedException("RemoveIfStmtSeq");
    }


    /// <summary>
    /// Role identifiers returned by GetChildRole and passed to FindChildByRole and
    /// FindChildrenByRole; each getter finds only children whose role matches, so a constant must
    /// stay the same on both sides and differ from the other roles here.
    /// </summary>
    public const short IF_KEYWORD   = 101;
    public const short EXPRESSION   = 102;
    public const short THEN_KEYWORD = 103;
    public const short IF_STMT_SEQ  = 104;
    public const short VB_COLON     = 6;

    public const short ELSE_KEYWORD  = 157;
    public const short ELSE_STMT_SEQ = 158;

    public const short LINE_TERMINATOR = 211;

    public const short VB_BLOCK = 39;

    public const short ELSEIF_STMT = 214;
    public const short ELSE_STMT   = 215;

    public const short VB_END_DECLARATION = 40;
    /// <summary>
    /// Expression node types that may stand as the If condition; GetChildRole tests it for the
    /// EXPRESSION role and during the single-line walk, and it holds the same types that the Set
    /// methods test one by one, so adding an expression kind means updating this set and those
    /// inline checks together.
    /// </summary>
    private static readonly NodeTypeSet CHILD_ROLE_0;

    /// <summary>
    /// Package-internal constructor that tags the node with ElementType.IF_STATEMENT.
    /// </summary>
    internal IfStatementStub() : base(ElementType.IF_STATEMENT)
    {
    }

    /// <summary>
    /// Double dispatch for element visitors: the visitor receives this node through its If
    /// statement overload.
    /// </summary>
    public override void Accept(ElementVisitor visitor)
    {
      visitor.VisitIfStatement(this);
    }

    /// <summary>
    /// Same double dispatch for tree node visitors, which receive the node through its If statement
    /// node overload.
    /// </summary>
    public override void Accept(TreeNodeVisitor visitor)
    {
      visitor.VisitIfStatementNode(this);
    }

    /// <summary>
    /// Maps a child to its role, or 0 when none applies; fixed token and element types are checked
    /// first and only leftover children fall through to the single-line statement walk.
    /// </summary>
    public override short GetChildRole(TreeElement child)
    {
      if (child.type == ElementType.BLOCK)
        return VB_BLOCK;
      if (child.type == TokenType.THEN_KEYWORD)
        return THEN_KEYWORD;
      if (child.type == TokenType.ELSE_KEYWORD)
        return ELSE_KEYWORD;
      if (child.type == TokenType.IF_KEYWORD)
        return IF_KEYWORD;
      if (child.type == ElementType.ELSE_IF_STATEMENT)
        return ELSEIF_STMT;
      if (child.type == TokenType.LINE_TERMINATOR)
        return LINE_TERMINATOR;
      if (child.type == ElementType.ELSE_STATEMENT)
        return ELSE_STMT;
      // The condition is matched by type alone, so any child whose type is in CHILD_ROLE_0 gets
      // EXPRESSION even when it is not the one after If.
      if (CHILD_ROLE_0[child.type])
        return EXPRESSION;
      if (child.type == TokenType.END_IF)
        return VB_END_DECLARATION;
      // Colons between single-line statements get VB_COLON here, before the walk, so the walk only
      // ever asks about statements.
      if (child.type == TokenType.COLON)
        return VB_COLON;

      // Statements of a single-line If belong to IfStmtSeq before Else and to ElseStmtSeq after it.
      TreeElement next = GetNextFilteredChild((TreeElement) null);
      // A child that is not directly under this node, or a node with no children, has no role.
      if (next == null || child.parent != this)
        return 0;
      // The walk only applies when the children start with If, a condition and Then, in that
      // order; any other start yields 0.
      if (next.type != TokenType.IF_KEYWORD)
        return 0;
      next = GetNextFilteredChild(next);
      if (next == null || !CHILD_ROLE_0[next.type])
        return 0;
      next = GetNextFilteredChild(next);
      if (next == null || next.type != TokenType.THEN_KEYWORD)
        return 0;
      next = GetNextFilteredChild(next);
      if (next == null)
        return 0;
      // Example: children If, cond, Then, a, colon, b, Else, c; for b the walk goes a, colon, b
      // and returns IF_STMT_SEQ; for c it stops after b with next on Else.
      if (FindInStatementSequence(child, ref next))
        return IF_STMT_SEQ;
      // When the first sequence did not contain the child, the walk continues only if it stopped
      // on an Else keyword.
      if (next == null || next.type != TokenType.ELSE_KEYWORD)
        return 0;
      next = GetNextFilteredChild(next);
      if (next == null)
        return 0;
      // The sequence after Else is walked the same way; in the example, c is found at once and
      // gets ELSE_STMT_SEQ.
      if (FindInStatementSequence(child, ref next))
        return ELSE_STMT_SEQ;
      // Reached when the child is in neither sequence, for instance a statement of a multi-line If
      // outside any Block.
      return 0;
    }

    // Walks statements separated by colons; leaves element on the node after the sequence, or null when it is malformed.
    private bool FindInStatementSequence(TreeElement child, ref TreeElement element)
    {
      // Each pass checks one statement, then requires at least one colon before the next
      // statement; several colons in a row are skipped.
      while (true)
      {
        // A non-statement where a statement is expected ends the walk with element set to null, so
        // the caller also stops without checking for Else.
        if (!IsStatement(element.type))
        {
          element = null;
          return false;
        }
        // Identity comparison: the walk succeeds only on the very child being asked about.
        if (element == child)
          return true;
        element = GetNextFilteredChild(element);
        // A node after a statement that is not a colon ends the sequence; element is left on it,
        // which is how the caller sees the Else keyword.
        if (element == null || element.type != TokenType.COLON)
          return false;
        // Running off the end after colons returns false with element null, which the caller
        // treats as no role.
        while (element.type == TokenType.COLON)
        {
          element = GetNextFilteredChild(element);
          if (element == null)
            return false;
        }
      }
    }

    /// <summary>
    /// Statement element types that may appear in a single-line sequence; SetBlock uses it as well
    /// to spot a statement directly after Then.
    /// </summary>
    private static bool IsStatement(NodeType type)
    {
      return type == ElementType.ADD_HANDLER_STATEMENT || type == ElementType.ASSIGNMENT_STATEMENT || type == ElementType.CONTINUE_STATEMENT || type == ElementType.DO_LOOP_STATEMENT || type == ElementType.END_STATEMENT || type == ElementType.ERASE_STATEMENT || type == ElementType.ERROR_STATEMENT || type == ElementType.EXIT_STATEMENT || type == ElementType.FOR_EACH_STATEMENT || type == ElementType.FOR_STATEMENT || type == ElementType.GOTO_STATEMENT || type == ElementType.IF_STATEMENT || type == ElementType.INVOCATION_STATEMENT || type == ElementType.LOCAL_DECLARATION_STATEMENT || type == ElementType.ON_ERROR_STATEMENT || type == ElementType.RAISE_EVENT_STATEMENT || type == ElementType.REDIM_STATEMENT || type == ElementType.REMOVE_HANDLER_STATEMENT || type == ElementType.RESUME_STATEMENT || type == ElementType.RETURN_STATEMENT || type == ElementType.SELECT_STATEMENT || type == ElementType.STOP_STATEMENT || type == ElementType.SYNC_LOCK_STATEMENT || type == ElementType.THROW_STATEMENT || type == ElementType.TRY_STATEMENT || type == ElementType.USING_STATEMENT || type == ElementType.WHILE_STATEMENT || type == ElementType.WITH_STATEMENT;
    }

    /// <summary>
    /// Each getter returns the child with the given role, or the children with that role as an
    /// array, falling back to the matching empty array when there are none.
    /// </summary>
    public IBlockNode Block { get { return (IBlockNode) FindChildByRole(VB_BLOCK); } }

    public ITokenNode[] Colons { get { return (ITokenNode[]) FindChildrenByRole(VB_COLON, EmptyArrays.EMPTY_ITokenNode); } }

    /// <summary>
    /// ElseIf and Else parts are separate child elements with their own roles, distinct from the
    /// single-line ElseStmtSeq statements.
    /// </summary>
    public IElseIfStatementNode[] ElseIfStatements { get { return (IElseIfStatementNode[]) FindChildrenByRole(ELSEIF_STMT, EmptyArrays.EMPTY_IElseIfStatementNode); } }

    public ITokenNode ElseKeyword { get { return (ITokenNode) FindChildByRole(ELSE_KEYWORD); } }

    public IElseStatementNode[] ElseStatements { get { return (IElseStatementNode[]) FindChildrenByRole(ELSE_STMT, EmptyArrays.EMPTY_IElseStatementNode); } }

    /// <summary>
    /// Statements after Else on a single-line If, in child order; empty when the If has no
    /// single-line Else.
    /// </summary>
    public IStatementNode[] ElseStmtSeq { get { return (IStatementNode[]) FindChildrenByRole(ELSE_STMT_SEQ, EmptyArrays.EMPTY_IStatementNode); } }

    public ITokenNode EndIf { get { return (ITokenNode) FindChildByRole(VB_END_DECLARATION); } }

    /// <summary>
    /// Expression and ExpressionNode read the same EXPRESSION child, cast to two different
    /// interfaces.
    /// </summary>
    public IExpression Expression { get { return (IExpression) FindChildByRole(EXPRESSION); } }

    public IExpressionNode ExpressionNode { get { return (IExpressionNode) FindChildByRole(EXPRESSION); } }

    public ITokenNode IfKeyword { get { return (ITokenNode) FindChildByRole(IF_KEYWORD); } }

    public IStatementNode[] IfStmtSeq { get { return (IStatementNode[]) FindChildrenByRole(IF_STMT_SEQ, EmptyArrays.EMPTY_IStatementNode); } }

    public ITokenNode ThenKeyword { get { return (ITokenNode) FindChildByRole(THEN_KEYWORD); } }

    /// <summary>
    /// All line terminator children, in child order.
    /// </summary>
    public ITokenNode[] lineTerminator
    {
      get { return (ITokenNode[]) FindChildrenByRole(LINE_TERMINATOR, EmptyArrays.EMPTY_ITokenNode); }
    }
    /// <summary>
    /// Sets, replaces or removes the Block child and returns the node now in the tree, or null when
    /// nothing was inserted or the children do not follow the expected If, condition, optional Then
    /// layout.
    /// </summary>
    public virtual IBlockNode SetBlock(IBlockNode param)
    {
      // The cookie is disposed in the finally block, so it is released on every return path and if
      // a modification throws.
      var r = WriteLockCookie.Create(IsPhysical());
      try
      {
        TreeElement anchor = null;
        var next = GetNextFilteredChild(anchor);
        TreeElement lastChild = null;
        next = GetNextFilteredChild(anchor);
        if (next == null)
          return ((IBlockNode)lastChild);
        // The first child must be the If keyword; otherwise no edit is made and null is returned.
        if (next.type == TokenType.IF_KEYWORD)
        {
          anchor = next;
        }
        else return ((IBlockNode)lastChild);
        
        next = GetNextFilteredChild(anchor);
        if (next == null)
          return ((IBlockNode) lastChild);
        // The child after If must be one of the CHILD_ROLE_0 expression types, else null is
        // returned without editing.
        if (next.type == ElementType.OBJECT_CREATION_EXPRESSION
              || next.type == ElementType.LOGICAL_XOR_EXPRESSION
              || next.type == ElementType.UNARY_NEGATION_EXPRESSION
              || next.type == ElementType.INDEX_EXPRESSION
              || next.type == ElementType.CONCATENATION_EXPRESSION
              || next.type == ElementType.DICTIONARY_ACCESS_EXPRESSION
              || next.type == ElementType.IS_EXPRESSION
              || next.type == ElementType.INTEGER_DIVISION_EXPRESSION
              || next.type == ElementType.PARENTHESIZED_EXPRESSION
              || next.type == ElementType.MODULUS_EXPRESSION
              || next.type == ElementType.LOGICAL_OR_EXPRESSION
              || next.type == ElementType.IS_NOT_EXPRESSION
              || next.type == ElementType.ADDRESS_OF_EXPRESSION
              || next.type == ElementType.RELATIONAL_EXPRESSION
              || next.type == ElementType.MULTIPLICATIVE_EXPRESSION
              || next.type == ElementType.EXPONENTIATION_EXPRESSION
              || next.type == ElementType.LOGICAL_NOT_EXPRESSION
              || next.type == ElementType.REFERENCE_EXPRESSION
              || next.type == ElementType.TYPE_OF_IS_EXPRESSION
              || next.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION
              || next.type == ElementType.CAST_EXPRESSION
              || next.type == ElementType.LOGICAL_AND_EXPRESSION
              || next.type == ElementType.GET_TYPE_EXPRESSION
              || next.type == ElementType.SHIFT_EXPRESSION
              || next.type == ElementType.INSTANCE_EXPRESSION
              || next.type == ElementType.ARRAY_CREATION_EXPRESSION
              || next.type == ElementType.LITERAL_EXPRESSION
              || next.type == ElementType.ADDITIVE_EXPRESSION
              || next.type == ElementType.NAMESPACE_PREFIX_EXPRESSION
              || next.type == ElementType.LIKE_EXPRESSION
            ) {
            anchor = next;
          } else
          return ((IBlockNode) lastChild);
        
        next = GetNextFilteredChild(anchor);
        // Then is optional; when present, anchor moves onto it so the block is placed after Then
        // rather than after the condition.
        if (next != null && next.type == TokenType.THEN_KEYWORD) {
          next = GetNextFilteredChild(anchor);
          if (next == null)
            return ((IBlockNode) lastChild);
          if (next.type == TokenType.THEN_KEYWORD)
          {
            anchor = next;
          }
          else return ((IBlockNode)lastChild);

          // Looks at what follows Then; a statement there makes the method return null without
          // editing.
          next = GetNextFilteredChild(anchor);
          // A single-line If has no block to set.
          if (next != null && IsStatement(next.type))
            return null;
        }

        // Only a line terminator, a Block or the end of the children may follow the header; any
        // other node makes the method return null unchanged.
        if (next != null && next.type != TokenType.LINE_TERMINATOR && next.type != ElementType.BLOCK)
          return (null);

        // Line terminators after the header are skipped so the block goes after the last one; for
        // If, cond, Then, terminator, End If the anchor ends on the terminator and next on End If.
        next = GetNextFilteredChild(anchor);
        while (next != null && next.type == TokenType.LINE_TERMINATOR)
        {
          anchor = next;
          next = GetNextFilteredChild(anchor);
        }
        // No children after the header: param is appended after the anchor, or nothing happens
        // when param is null.
        if (next == null)
        {
          if (param == null)
            return null;
          else
            lastChild = anchor = (TreeElement)ModificationUtil.AddChildAfter((ITreeNode)(this), anchor, (ITreeNode)(param));
        }
        else if (next.type == ElementType.BLOCK)
        {
          // An existing Block is replaced by param; with a null param it is deleted instead and
          // the method returns null.
          if (param != null)
          {
            lastChild = anchor = (TreeElement)ModificationUtil.ReplaceChild((ITreeNode)(next), (ITreeNode)(param));
          }
          else
          {
            anchor = GetNextFilteredChild(next);
            ModificationUtil.DeleteChild((ITreeNode)(next));
          }
        }
        else
        {
          // Any other following node, such as End If, gets param inserted just before it; a null
          // param leaves the tree as it is.
          if (param == null)
            return null;
          else
          {
            lastChild = (TreeElement)ModificationUtil.AddChildBefore(next, (ITreeNode)(param));
            anchor = next;
          }
        }
      // Returns the node the ModificationUtil call gave back, cast to IBlockNode, or null after a
      // deletion.
      return ((IBlockNode)lastChild);
      }
      finally
      {
        r.Dispose();
      }
    }
    /// <summary>
    /// Sets, replaces or removes the condition after the If keyword and returns the condition node
    /// now in the tree, or null when nothing was inserted or the first child is not If.
    /// </summary>
    public virtual IExpression SetExpression(IExpression param)
    {
      var r = WriteLockCookie.Create(IsPhysical());
      try
      {
        TreeElement anchor = null;
        var next = GetNextFilteredChild(anchor);
        TreeElement lastChild = null;
        next = GetNextFilteredChild(anchor);
        if (next == null)
          return ((IExpression)lastChild);
        if (next.type == TokenType.IF_KEYWORD)
        {
          anchor = next;
        }
        else return ((IExpression)lastChild);

        // The condition is whatever directly follows If; nothing after If means param is appended
        // after the keyword.
        next = GetNextFilteredChild(anchor);
        if (next == null)
        {
          if (param == null)
            return null;
          else
            lastChild = anchor = (TreeElement)ModificationUtil.AddChildAfter((ITreeNode)(this), anchor, (ITreeNode)(param));
        }
        else if (next.type == ElementType.OBJECT_CREATION_EXPRESSION
              || next.type == ElementType.LOGICAL_XOR_EXPRESSION
              || next.type == ElementType.UNARY_NEGATION_EXPRESSION
              || next.type == ElementType.INDEX_EXPRESSION
              || next.type == ElementType.CONCATENATION_EXPRESSION
              || next.type == ElementType.DICTIONARY_ACCESS_EXPRESSION
              || next.type == ElementType.IS_EXPRESSION
              || next.type == ElementType.INTEGER_DIVISION_EXPRESSION
              || next.type == ElementType.PARENTHESIZED_EXPRESSION
              || next.type == ElementType.MODULUS_EXPRESSION
              || next.type == ElementType.LOGICAL_OR_EXPRESSION
              || next.type == ElementType.IS_NOT_EXPRESSION
              || next.type == ElementType.ADDRESS_OF_EXPRESSION
              || next.type == ElementType.RELATIONAL_EXPRESSION
              || next.type == ElementType.MULTIPLICATIVE_EXPRESSION
              || next.type == ElementType.EXPONENTIATION_EXPRESSION
              || next.type == ElementType.LOGICAL_NOT_EXPRESSION
              || next.type == ElementType.REFERENCE_EXPRESSION
              || next.type == ElementType.TYPE_OF_IS_EXPRESSION
              || next.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION
              || next.type == ElementType.CAST_EXPRESSION
              || next.type == ElementType.LOGICAL_AND_EXPRESSION
              || next.type == ElementType.GET_TYPE_EXPRESSION
              || next.type == ElementType.SHIFT_EXPRESSION
              || next.type == ElementType.INSTANCE_EXPRESSION
              || next.type == ElementType.ARRAY_CREATION_EXPRESSION
              || next.type == ElementType.LITERAL_EXPRESSION
              || next.type == ElementType.ADDITIVE_EXPRESSION
              || next.type == ElementType.NAMESPACE_PREFIX_EXPRESSION
              || next.type == ElementType.LIKE_EXPRESSION
            ) { 
          // An existing expression child is replaced by param, or deleted when param is null, in
          // which case the method returns null.
          if (param != null)
          {
            lastChild = anchor = (TreeElement)ModificationUtil.ReplaceChild((ITreeNode)(next), (ITreeNode)(param));
          }
          else
          {
            anchor = GetNextFilteredChild(next);
            ModificationUtil.DeleteChild((ITreeNode)(next));
          }
        }
        else
        {
          // When If is followed by a non-expression, such as Then, param is inserted before that
          // node; a null param leaves the tree unchanged.
          if (param == null)
            return null;
          else
          {
            lastChild = (TreeElement)ModificationUtil.AddChildBefore(next, (ITreeNode)(param));
            anchor = next;
          }
        }
      // The result is the node returned by ModificationUtil, cast to IExpression.
      return ((IExpression)lastChild);
      }
      finally
      {
        r.Dispose();
      }
    }
    /// <summary>
    /// Same walk and edits as SetExpression, typed as IExpressionNode; both setters act on the same
    /// EXPRESSION child.
    /// </summary>
    public virtual IExpressionNode SetExpressionNode(IExpressionNode param)
    {
      var r = WriteLockCookie.Create(IsPhysical());
      try
      {
        TreeElement anchor = null;
        var next = GetNextFilteredChild(anchor);
        TreeElement lastChild = null;
        next = GetNextFilteredChild(anchor);
        if (next == null)
          return ((IExpressionNode)lastChild);
        if (next.type == TokenType.IF_KEYWORD)
        {
          anchor = next;
        }
        else return ((IExpressionNode)lastChild);

        next = GetNextFilteredChild(anchor);
        if (next == null)
        {
          if (param == null)
            return null;
          else
            lastChild = anchor = (TreeElement)ModificationUtil.AddChildAfter((ITreeNode)(this), anchor, (ITreeNode)(param));
        }
        else if (next.type == ElementType.OBJECT_CREATION_EXPRESSION
              || next.type == ElementType.LOGICAL_XOR_EXPRESSION
              || next.type == ElementType.UNARY_NEGATION_EXPRESSION
              || next.type == ElementType.INDEX_EXPRESSION
              || next.type == ElementType.CONCATENATION_EXPRESSION
              || next.type == ElementType.DICTIONARY_ACCESS_EXPRESSION
              || next.type == ElementType.IS_EXPRESSION
              || next.type == ElementType.INTEGER_DIVISION_EXPRESSION
              || next.type == ElementType.PARENTHESIZED_EXPRESSION
              || next.type == ElementType.MODULUS_EXPRESSION
              || next.type == ElementType.LOGICAL_OR_EXPRESSION
              || next.type == ElementType.IS_NOT_EXPRESSION
              || next.type == ElementType.ADDRESS_OF_EXPRESSION
              || next.type == ElementType.RELATIONAL_EXPRESSION
              || next.type == ElementType.MULTIPLICATIVE_EXPRESSION
              || next.type == ElementType.EXPONENTIATION_EXPRESSION
              || next.type == ElementType.LOGICAL_NOT_EXPRESSION
              || next.type == ElementType.REFERENCE_EXPRESSION
              || next.type == ElementType.TYPE_OF_IS_EXPRESSION
              || next.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION
              || next.type == ElementType.CAST_EXPRESSION
              || next.type == ElementType.LOGICAL_AND_EXPRESSION
              || next.type == ElementType.GET_TYPE_EXPRESSION
              || next.type == ElementType.SHIFT_EXPRESSION
              || next.type == ElementType.INSTANCE_EXPRESSION
              || next.type == ElementType.ARRAY_CREATION_EXPRESSION
              || next.type == ElementType.LITERAL_EXPRESSION
              || next.type == ElementType.ADDITIVE_EXPRESSION
              || next.type == ElementType.NAMESPACE_PREFIX_EXPRESSION
              || next.type == ElementType.LIKE_EXPRESSION
            ) { 
          if (param != null)
          {
            lastChild = anchor = (TreeElement)ModificationUtil.ReplaceChild((ITreeNode)(next), (ITreeNode)(param));
          }
          else
          {
            anchor = GetNextFilteredChild(next);
            ModificationUtil.DeleteChild((ITreeNode)(next));
          }
        }
        else
        {
          if (param == null)
            return null;
          else
          {
            lastChild = (TreeElement)ModificationUtil.AddChildBefore(next, (ITreeNode)(param));
            anchor = next;
          }
        }
      return ((IExpressionNode)lastChild);
      }
      finally
      {
        r.Dispose();
      }
    }
    /// <summary>
    /// Returns a fixed type name, not the statement's text.
    /// </summary>
    public override string ToString()
    {
      return "IIfStatement";
    }
    
    static IfStatementStub()
    {
      // Fills the expression type set once, before any instance uses it in GetChildRole.
      CHILD_ROLE_0 = new NodeTypeSet(new NodeType[] {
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
        ElementType.UNARY_NEGATION_EXPRESSION
      });
    }
  }
}
