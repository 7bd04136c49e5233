/*
 * Syntax-tree nodes for three VB statements: Stop, SyncLock and GoTo. Each class tags its children
 * with short role numbers in GetChildRole, and its properties fetch children back through
 * FindChildByRole with those same numbers. The Set methods take a write lock and walk the filtered
 * children in grammar order until they reach the slot being set. There they insert, replace or
 * delete that one child. Accept passes the node to the matching visitor method.
 */
using JetBrains.MelbeTra.Psi;
namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree 
{
  using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
  using JetBrains.MelbeTra.Shell;


  /// <summary>
  /// Node for a Stop statement, whose only role-tagged child is the Stop keyword.
  /// </summary>
  internal class StopStatementStub : VBCompositeElement, IStopStatementNode, IStopStatement
  {
    /// <summary>
    /// Role number given to the Stop keyword token; StopKeyword looks the child up by this value.
    /// </summary>
    public const short VB_KEYWORD = 20;
    
    internal StopStatementStub():base(ElementType.STOP_STATEMENT)
    {
    }

    public override void Accept(ElementVisitor visitor)
    {
      visitor.VisitStopStatement(this);
    }

    public override void Accept(TreeNodeVisitor visitor)
    {
     visitor.VisitStopStatementNode(this);
    }
  
    /// <summary>
    /// Any child other than the Stop keyword token gets role 0, and no property here looks that
    /// role up.
    /// </summary>
    public override short GetChildRole(TreeElement child)
    {
      if (child.type == TokenType.STOP_KEYWORD)
        return VB_KEYWORD;

     return 0;
    }
  
    public ITokenNode StopKeyword
    {
      get
      {
        return (ITokenNode) FindChildByRole(VB_KEYWORD);
      }
    }

    /// <summary>
    /// Returns a fixed interface name whatever the node holds, so it does not show the statement
    /// text.
    /// </summary>
    public override string ToString()
    {
      return "IStopStatement";
    }

  }


  /// <summary>
  /// Node for a SyncLock statement. Its children in grammar order are the SyncLock keyword, a lock
  /// expression, zero or more line terminators, a block and End SyncLock.
  /// </summary>
  internal class SyncLockStatementStub : VBCompositeElement, ISyncLockStatementNode, ISyncLockStatement
  {
    public const short VB_KEYWORD = 20;
    /// <summary>
    /// Expression and ExpressionNode both look up this role, so they return the same child typed
    /// through two different interfaces.
    /// </summary>
    public const short EXPR = 102;
    public const short LINE_TERMINATOR = 103;
    public const short VB_BLOCK = 39;
    public const short VB_END_DECLARATION = 40;
    
    internal SyncLockStatementStub():base(ElementType.SYNC_LOCK_STATEMENT)
    {
    }

    public override void Accept(ElementVisitor visitor)
    {
      visitor.VisitSyncLockStatement(this);
    }

    public override void Accept(TreeNodeVisitor visitor)
    {
     visitor.VisitSyncLockStatementNode(this);
    }
  
    /// <summary>
    /// The 30 expression element types that count as the lock expression. SetBlock, SetExpression
    /// and SetExpressionNode each repeat this same list inline, so all four must change together.
    /// </summary>
    private static readonly NodeTypeSet CHILD_ROLE_0 = new NodeTypeSet(
      ElementType.ADDITIVE_EXPRESSION, ElementType.ADDRESS_OF_EXPRESSION, ElementType.ARRAY_CREATION_EXPRESSION, 
      ElementType.BUILT_IN_TYPE_NAME_EXPRESSION, ElementType.CAST_EXPRESSION, ElementType.CONCATENATION_EXPRESSION, 
      ElementType.DICTIONARY_ACCESS_EXPRESSION, ElementType.EXPONENTIATION_EXPRESSION, ElementType.GET_TYPE_EXPRESSION, 
      ElementType.INDEX_EXPRESSION, ElementType.INSTANCE_EXPRESSION, ElementType.INTEGER_DIVISION_EXPRESSION, 
      ElementType.IS_EXPRESSION, ElementType.IS_NOT_EXPRESSION, ElementType.LIKE_EXPRESSION, ElementType.LITERAL_EXPRESSION, 
      ElementType.LOGICAL_AND_EXPRESSION, ElementType.LOGICAL_NOT_EXPRESSION, ElementType.LOGICAL_OR_EXPRESSION, 
      ElementType.LOGICAL_XOR_EXPRESSION, ElementType.MODULUS_EXPRESSION, ElementType.MULTIPLICATIVE_EXPRESSION, 
      ElementType.NAMESPACE_PREFIX_EXPRESSION, ElementType.OBJECT_CREATION_EXPRESSION, ElementType.PARENTHESIZED_EXPRESSION, 
      ElementType.REFERENCE_EXPRESSION, ElementType.RELATIONAL_EXPRESSION, ElementType.SHIFT_EXPRESSION, 
      ElementType.TYPE_OF_IS_EXPRESSION, ElementType.UNARY_NEGATION_EXPRESSION);
    /// <summary>
    /// Each child type matches at most one test, so the order of the tests does not change the role
    /// returned. Anything unmatched gets 0.
    /// </summary>
    public override short GetChildRole(TreeElement child)
    {
      if (child.type == TokenType.END_SYNCLOCK)
        return VB_END_DECLARATION;

     if (CHILD_ROLE_0[child.type])	
       return EXPR;
      if (child.type == TokenType.SYNCLOCK_KEYWORD)
        return VB_KEYWORD;

     if (child.type == TokenType.LINE_TERMINATOR)
        return LINE_TERMINATOR;

     if (child.type == ElementType.BLOCK)
        return VB_BLOCK;

     return 0;
    }
  
    public IBlockNode Block
    {
      get
      {
        return (IBlockNode) FindChildByRole(VB_BLOCK);
      }
    }

    public ITokenNode EndSyncLock
    {
      get
      {
        return (ITokenNode) FindChildByRole(VB_END_DECLARATION);
      }
    }
  
    public IExpression Expression
    {
      get
      {
        return (IExpression) FindChildByRole(EXPR);
      }
    }

    public IExpressionNode ExpressionNode
    {
      get
      {
        return (IExpressionNode) FindChildByRole(EXPR);
      }
    }
    
    public ITokenNode SyncLockKeyword
    { 
      get
      {
        return (ITokenNode) FindChildByRole(VB_KEYWORD);
      }
    }

    /// <summary>
    /// Returns every line-terminator child, since the statement may hold several in a row after the
    /// expression.
    /// </summary>
    public ITokenNode[] lineTerminator
    { 
      get
      {
        return (ITokenNode[])FindChildrenByRole(LINE_TERMINATOR, EmptyArrays.EMPTY_ITokenNode);
      }
    }

    /// <summary>
    /// Walks the children as keyword, expression, then any line terminators. If the keyword or
    /// expression is missing, it changes nothing and returns null. At the block slot it appends,
    /// replaces, deletes or inserts before the child found there. It returns the added or replaced
    /// block, or null after a delete or when nothing was done.
    /// </summary>
    public virtual IBlockNode SetBlock(IBlockNode param)
    { 
      // The tree is edited only while this lock is held. The using block releases it on every exit
      // path, including the early returns.
      using(WriteLockCookie.Create(IsPhysical()))
      {
    
        TreeElement cur = null, next;
        TreeElement last = null;
        // cur is still null here, so the walk starts from the first filtered child.
        next = GetNextFilteredChild(cur);

        // Jumping to __1 returns last, which is still null, so a statement that does not begin
        // with SyncLock is left untouched.
        if (next == null) goto __1;

        if (next.type == TokenType.SYNCLOCK_KEYWORD)
          cur = next;
        else
          goto __1;

        next = GetNextFilteredChild(cur);
        if (next == null) goto __1;

        if (next.type == ElementType.OBJECT_CREATION_EXPRESSION || next.type == ElementType.LOGICAL_XOR_EXPRESSION || next.type == ElementType.UNARY_NEGATION_EXPRESSION || next.type == ElementType.INDEX_EXPRESSION || next.type == ElementType.CONCATENATION_EXPRESSION || next.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || next.type == ElementType.IS_EXPRESSION || next.type == ElementType.INTEGER_DIVISION_EXPRESSION || next.type == ElementType.PARENTHESIZED_EXPRESSION || next.type == ElementType.MODULUS_EXPRESSION || next.type == ElementType.LOGICAL_OR_EXPRESSION || next.type == ElementType.IS_NOT_EXPRESSION || next.type == ElementType.ADDRESS_OF_EXPRESSION || next.type == ElementType.RELATIONAL_EXPRESSION || next.type == ElementType.MULTIPLICATIVE_EXPRESSION || next.type == ElementType.EXPONENTIATION_EXPRESSION || next.type == ElementType.LOGICAL_NOT_EXPRESSION || next.type == ElementType.REFERENCE_EXPRESSION || next.type == ElementType.TYPE_OF_IS_EXPRESSION || next.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || next.type == ElementType.CAST_EXPRESSION || next.type == ElementType.LOGICAL_AND_EXPRESSION || next.type == ElementType.GET_TYPE_EXPRESSION || next.type == ElementType.SHIFT_EXPRESSION || next.type == ElementType.INSTANCE_EXPRESSION || next.type == ElementType.ARRAY_CREATION_EXPRESSION || next.type == ElementType.LITERAL_EXPRESSION || next.type == ElementType.ADDITIVE_EXPRESSION || next.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || next.type == ElementType.LIKE_EXPRESSION)
          cur = next;
        else
          goto __1;

        // Example children: SyncLock, expr, LT, LT, Block, End SyncLock. The loop moves cur onto
        // the second LT and breaks at Block. If nothing follows the terminators, the method
        // returns null without inserting.
        next = GetNextFilteredChild(cur);
        if (next != null && next.type == TokenType.LINE_TERMINATOR)
        {
          do 
          {
            next = GetNextFilteredChild(cur);
            if (next == null) goto __1;

            if (next.type == TokenType.LINE_TERMINATOR)
              cur = next;
            else
              break;
          } while(next.type == TokenType.LINE_TERMINATOR);

        }


        // This re-reads the child after cur because the earlier reads were only used for testing.
        next = GetNextFilteredChild(cur);
        if (next == null)
        {
          if (param == null) return null;
          // No child after cur means the block slot is empty at the end of the list. The new block
          // is appended after the last matched child and returned.
          last = cur = (TreeElement)ModificationUtil.AddChildAfter(this, cur, param);
        }
        else
        if (next.type == ElementType.BLOCK)
        {
          // Passing null removes the existing block. cur is moved past it before deletion, and
          // last stays null, so null is returned.
          if (param != null)
            last = cur = (TreeElement)ModificationUtil.ReplaceChild(next, param);
	        else
          {
            cur = GetNextFilteredChild(next);
            ModificationUtil.DeleteChild(next);
          }
        }
        else
        {
          if (param == null) return null;
          // Any other child here, such as the End SyncLock token, means there is no block yet. The
          // new block is inserted in front of that child.
          last = (TreeElement)ModificationUtil.AddChildBefore(next, param);
          cur = next;
        }


      
      // Every path that doesn't return early meets here and returns last.
      __1:
        ;
        return ((IBlockNode)(last));
      }
    }
    

    
    /// <summary>
    /// Same walk as SetBlock, but it stops right after the SyncLock keyword and sets the expression
    /// slot. The cast to ITreeNode throws InvalidCastException if the object behind param is not a
    /// tree node.
    /// </summary>
    public virtual IExpression SetExpression(IExpression param)
    { 
      using(WriteLockCookie.Create(IsPhysical()))
      {
    
        TreeElement cur = null, next;
        TreeElement last = null;
        next = GetNextFilteredChild(cur);

        if (next == null) goto __1;

        if (next.type == TokenType.SYNCLOCK_KEYWORD)
          cur = next;
        else
          goto __1;
        next = GetNextFilteredChild(cur);


        if (next == null)
        {
          if (param == null) return null;
          // With only the keyword present, the expression is appended after it.
          last = cur = (TreeElement)ModificationUtil.AddChildAfter(this, cur, (ITreeNode)param);
        }
        else
        if (next.type == ElementType.OBJECT_CREATION_EXPRESSION || next.type == ElementType.LOGICAL_XOR_EXPRESSION || next.type == ElementType.UNARY_NEGATION_EXPRESSION || next.type == ElementType.INDEX_EXPRESSION || next.type == ElementType.CONCATENATION_EXPRESSION || next.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || next.type == ElementType.IS_EXPRESSION || next.type == ElementType.INTEGER_DIVISION_EXPRESSION || next.type == ElementType.PARENTHESIZED_EXPRESSION || next.type == ElementType.MODULUS_EXPRESSION || next.type == ElementType.LOGICAL_OR_EXPRESSION || next.type == ElementType.IS_NOT_EXPRESSION || next.type == ElementType.ADDRESS_OF_EXPRESSION || next.type == ElementType.RELATIONAL_EXPRESSION || next.type == ElementType.MULTIPLICATIVE_EXPRESSION || next.type == ElementType.EXPONENTIATION_EXPRESSION || next.type == ElementType.LOGICAL_NOT_EXPRESSION || next.type == ElementType.REFERENCE_EXPRESSION || next.type == ElementType.TYPE_OF_IS_EXPRESSION || next.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || next.type == ElementType.CAST_EXPRESSION || next.type == ElementType.LOGICAL_AND_EXPRESSION || next.type == ElementType.GET_TYPE_EXPRESSION || next.type == ElementType.SHIFT_EXPRESSION || next.type == ElementType.INSTANCE_EXPRESSION || next.type == ElementType.ARRAY_CREATION_EXPRESSION || next.type == ElementType.LITERAL_EXPRESSION || next.type == ElementType.ADDITIVE_EXPRESSION || next.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || next.type == ElementType.LIKE_EXPRESSION)
        {
          if (param != null)
            last = cur = (TreeElement)ModificationUtil.ReplaceChild(next, (ITreeNode)param);
	        else
          {
            // Passing null deletes the current expression and returns null.
            cur = GetNextFilteredChild(next);
            ModificationUtil.DeleteChild(next);
          }
        }
        else
        {
          if (param == null) return null;
          // When a non-expression child such as a line terminator follows the keyword, the new
          // expression is placed before it.
          last = (TreeElement)ModificationUtil.AddChildBefore(next, (ITreeNode)param);
          cur = next;
        }


      
      __1:
        ;
        return ((IExpression)(last));
      }
    }

    
    /// <summary>
    /// Behaves exactly like SetExpression but takes the node interface, so param needs no cast.
    /// </summary>
    public virtual IExpressionNode SetExpressionNode(IExpressionNode param)
    { 
      using(WriteLockCookie.Create(IsPhysical()))
      {
    
        TreeElement cur = null, next;
        TreeElement last = null;
        next = GetNextFilteredChild(cur);

        if (next == null) goto __1;

        if (next.type == TokenType.SYNCLOCK_KEYWORD)
          cur = next;
        else
          goto __1;
        next = GetNextFilteredChild(cur);


        if (next == null)
        {
          if (param == null) return null;
          last = cur = (TreeElement)ModificationUtil.AddChildAfter(this, cur, param);
        }
        else
        if (next.type == ElementType.OBJECT_CREATION_EXPRESSION || next.type == ElementType.LOGICAL_XOR_EXPRESSION || next.type == ElementType.UNARY_NEGATION_EXPRESSION || next.type == ElementType.INDEX_EXPRESSION || next.type == ElementType.CONCATENATION_EXPRESSION || next.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || next.type == ElementType.IS_EXPRESSION || next.type == ElementType.INTEGER_DIVISION_EXPRESSION || next.type == ElementType.PARENTHESIZED_EXPRESSION || next.type == ElementType.MODULUS_EXPRESSION || next.type == ElementType.LOGICAL_OR_EXPRESSION || next.type == ElementType.IS_NOT_EXPRESSION || next.type == ElementType.ADDRESS_OF_EXPRESSION || next.type == ElementType.RELATIONAL_EXPRESSION || next.type == ElementType.MULTIPLICATIVE_EXPRESSION || next.type == ElementType.EXPONENTIATION_EXPRESSION || next.type == ElementType.LOGICAL_NOT_EXPRESSION || next.type == ElementType.REFERENCE_EXPRESSION || next.type == ElementType.TYPE_OF_IS_EXPRESSION || next.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || next.type == ElementType.CAST_EXPRESSION || next.type == ElementType.LOGICAL_AND_EXPRESSION || next.type == ElementType.GET_TYPE_EXPRESSION || next.type == ElementType.SHIFT_EXPRESSION || next.type == ElementType.INSTANCE_EXPRESSION || next.type == ElementType.ARRAY_CREATION_EXPRESSION || next.type == ElementType.LITERAL_EXPRESSION || next.type == ElementType.ADDITIVE_EXPRESSION || next.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || next.type == ElementType.LIKE_EXPRESSION)
        {
          if (param != null)
            last = cur = (TreeElement)ModificationUtil.ReplaceChild(next, param);
	        else
          {
            cur = GetNextFilteredChild(next);
            ModificationUtil.DeleteChild(next);
          }
        }
        else
        {
          if (param == null) return null;
          last = (TreeElement)ModificationUtil.AddChildBefore(next, param);
          cur = next;
        }


      
      __1:
        ;
        return ((IExpressionNode)(last));
      }
    }

  
    public override string ToString()
    {
      return "ISyncLockStatement";
    }

  }


  /// <summary>
  /// Node for a GoTo statement, made of the GoTo keyword followed by a label name.
  /// </summary>
  internal class GotoStatementStub : VBCompositeElement, IGotoStatementNode, IGotoStatement
  {
    public const short VB_KEYWORD = 20;
    /// <summary>
    /// Shares the value 102 with EXPR in SyncLockStatementStub. This node's GetChildRole only ever
    /// returns it for a LABEL_NAME child.
    /// </summary>
    public const short LABEL_NAME = 102;
    
    internal GotoStatementStub():base(ElementType.GOTO_STATEMENT)
    {
    }

    public override void Accept(ElementVisitor visitor)
    {
      visitor.VisitGotoStatement(this);
    }

    public override void Accept(TreeNodeVisitor visitor)
    {
     visitor.VisitGotoStatementNode(this);
    }
  
    public override short GetChildRole(TreeElement child)
    {
      if (child.type == ElementType.LABEL_NAME)
        return LABEL_NAME;

     if (child.type == TokenType.GOTO_KEYWORD)
        return VB_KEYWORD;

     return 0;
    }
  
    public ITokenNode GotoKeyword
    {
      get
      {
        return (ITokenNode) FindChildByRole(VB_KEYWORD);
      }
    }
    

    public ILabelNameNode LabelName
    {
      get
      {
        return (ILabelNameNode) FindChildByRole(LABEL_NAME);
      }
    }
    
    /// <summary>
    /// Works like the SyncLock setters. For example, with children GoTo and a label name, a
    /// non-null param replaces the label and is returned. A null param deletes it and returns null.
    /// If the first child is not the GoTo keyword, nothing changes and null is returned.
    /// </summary>
    public virtual ILabelNameNode SetLabelName(ILabelNameNode param)
    { 
      using(WriteLockCookie.Create(IsPhysical()))
      {
    
        TreeElement cur = null, next;
        TreeElement last = null;
        next = GetNextFilteredChild(cur);

        if (next == null) goto __1;

        if (next.type == TokenType.GOTO_KEYWORD)
          cur = next;
        else
          goto __1;
        next = GetNextFilteredChild(cur);


        if (next == null)
        {
          if (param == null) return null;
          // When the GoTo keyword is the last child, the label is appended after it.
          last = cur = (TreeElement)ModificationUtil.AddChildAfter(this, cur, param);
        }
        else
        if (next.type == ElementType.LABEL_NAME)
        {
          if (param != null)
            last = cur = (TreeElement)ModificationUtil.ReplaceChild(next, param);
	        else
          {
            cur = GetNextFilteredChild(next);
            ModificationUtil.DeleteChild(next);
          }
        }
        else
        {
          if (param == null) return null;
          // Any other child after the keyword means no label is present, so the new one is
          // inserted before that child.
          last = (TreeElement)ModificationUtil.AddChildBefore(next, param);
          cur = next;
        }


      
      __1:
        ;
        return ((ILabelNameNode)(last));
      }
    }

  
    /// <summary>
    /// Like the other ToString overrides here, it returns a fixed interface name and not the
    /// statement text.
    /// </summary>
    public override string ToString()
    {
      return "IGotoStatement";
    }

  }
}
