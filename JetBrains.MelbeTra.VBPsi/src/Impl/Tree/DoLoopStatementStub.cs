/*
 * Tree node for a Do loop. GetChildRole works out each child's role from its type each time it is
 * called, and every getter and setter finds children through those roles. The role of a
 * While/Until condition depends on whether a Loop keyword comes before it. Setters go through
 * SetChild, which replaces, deletes or inserts a child after an anchor keyword inside a write-lock
 * cookie.
 */
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
using JetBrains.MelbeTra.Shell;

namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
  /// <summary>
  /// Tree node for Do ... Loop: the Do keyword, an optional While/Until condition, the block, the
  /// Loop keyword and an optional condition after it. A condition before Loop is the
  /// pre-condition (role 102), one after it the post-condition (role 107), as
  /// DoLoopStatementNavigator reads them.
  /// </summary>
  internal class DoLoopStatementStub : VBCompositeElement, IDoLoopStatementNode, IDoLoopStatement
  {
    /// <summary>
    /// Role numbers returned by GetChildRole and looked up by FindChildByRole; the getters depend
    /// on each value being distinct.
    /// </summary>
    public const short DO_KEYWORD = 101;
    public const short PRE_CONDITION = 102;
    public const short LINE_TERMINATOR = 103;
    public const short LOOP_KEYWORD = 106;
    public const short POST_CONDITION = 107;
    public const short VB_BLOCK = 39;

    internal DoLoopStatementStub() : base(ElementType.DO_LOOP_STATEMENT)
    {
    }

    public override void Accept(ElementVisitor visitor)
    {
      visitor.VisitDoLoopStatement(this);
    }

    public override void Accept(TreeNodeVisitor visitor)
    {
      visitor.VisitDoLoopStatementNode(this);
    }

    public override short GetChildRole(TreeElement child)
    {
      if (child.type == TokenType.DO_KEYWORD) return DO_KEYWORD;
      if (child.type == TokenType.LOOP_KEYWORD) return LOOP_KEYWORD;
      if (child.type == TokenType.LINE_TERMINATOR) return LINE_TERMINATOR;
      if (child.type == ElementType.BLOCK) return VB_BLOCK;
      if (child.type == ElementType.WHILE_UNTIL_CONDITION)
      {
        // Walks back through earlier siblings. In "Do While x ... Loop" only Do precedes the
        // condition, so it gets PRE_CONDITION. In "Do ... Loop Until y" a Loop keyword precedes
        // it, so it gets POST_CONDITION.
        for (TreeElement before = child.prevSibling; before != null; before = before.prevSibling)
          if (before.type == TokenType.LOOP_KEYWORD)
            return POST_CONDITION;
        return PRE_CONDITION;
      }
      // Children of any other type, whitespace included, get UNKNOWN_ROLE, which no getter asks
      // for.
      return UNKNOWN_ROLE;
    }

    public ITokenNode DoKeyword
    {
      get { return (ITokenNode) FindChildByRole(DO_KEYWORD); }
    }

    public ITokenNode LoopKeyword
    {
      get { return (ITokenNode) FindChildByRole(LOOP_KEYWORD); }
    }

    public IBlockNode Block
    {
      get { return (IBlockNode) FindChildByRole(VB_BLOCK); }
    }

    /// <summary>
    /// Returns every line terminator child, or the shared empty array when there are none.
    /// </summary>
    public ITokenNode[] lineTerminator
    {
      get { return (ITokenNode[]) FindChildrenByRole(LINE_TERMINATOR, EmptyArrays.EMPTY_ITokenNode); }
    }

    public IWhileUntilConditionNode PreConditionNode
    {
      get { return (IWhileUntilConditionNode) FindChildByRole(PRE_CONDITION); }
    }

    public IWhileUntilConditionNode PostConditionNode
    {
      get { return (IWhileUntilConditionNode) FindChildByRole(POST_CONDITION); }
    }

    /// <summary>
    /// Reads the same child as PreConditionNode, cast to the element interface instead of the node
    /// interface.
    /// </summary>
    public IWhileUntilCondition PreCondition
    {
      get { return (IWhileUntilCondition) FindChildByRole(PRE_CONDITION); }
    }

    public IWhileUntilCondition PostCondition
    {
      get { return (IWhileUntilCondition) FindChildByRole(POST_CONDITION); }
    }

    public virtual IBlockNode SetBlock(IBlockNode param)
    {
      // When no block exists yet, the new block is placed directly after Do, ahead of any
      // condition or line terminator already there.
      return (IBlockNode) SetChild(VB_BLOCK, DO_KEYWORD, param);
    }

    public virtual IWhileUntilConditionNode SetPreConditionNode(IWhileUntilConditionNode param)
    {
      return (IWhileUntilConditionNode) SetChild(PRE_CONDITION, DO_KEYWORD, param);
    }

    public virtual IWhileUntilConditionNode SetPostConditionNode(IWhileUntilConditionNode param)
    {
      // The post-condition is anchored on Loop. Without a Loop keyword and without an existing
      // post-condition, nothing is inserted and null is returned.
      return (IWhileUntilConditionNode) SetChild(POST_CONDITION, LOOP_KEYWORD, param);
    }

    public virtual IWhileUntilCondition SetPreCondition(IWhileUntilCondition param)
    {
      // The element is converted to its tree node before insertion; a null param removes the
      // pre-condition.
      return (IWhileUntilCondition) SetChild(PRE_CONDITION, DO_KEYWORD, param == null ? null : param.ToTreeNode());
    }

    public virtual IWhileUntilCondition SetPostCondition(IWhileUntilCondition param)
    {
      return (IWhileUntilCondition) SetChild(POST_CONDITION, LOOP_KEYWORD, param == null ? null : param.ToTreeNode());
    }

    /// <summary>
    /// Puts param in the role's place: over the child there, else right after the keyword of
    /// anchorRole. A null param removes the child. Returns the node now in the tree.
    /// </summary>
    private ITreeNode SetChild(short role, short anchorRole, ITreeNode param)
    {
      // The using block disposes the cookie on every path, including the early returns.
      using (WriteLockCookie.Create(IsPhysical()))
      {
        TreeElement old = FindChildByRole(role);
        // A null param deletes any existing child of that role and returns null whether or not one
        // was there.
        if (param == null)
        {
          if (old != null) ModificationUtil.DeleteChild(old);
          return null;
        }
        if (old != null)
          return ModificationUtil.ReplaceChild(old, param);
        TreeElement anchor = FindChildByRole(anchorRole);
        // With no anchor keyword, nothing is added and null is returned, the same result as a
        // removal.
        if (anchor == null)
          return null;
        return ModificationUtil.AddChildAfter(this, anchor, param);
      }
    }

    public override string ToString()
    {
      // Returns the interface name, the same for every instance whatever its content.
      return "IDoLoopStatement";
    }
  }
}
