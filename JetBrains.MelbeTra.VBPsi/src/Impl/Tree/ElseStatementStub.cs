/*
 * Represents an `Else` clause as a tree node that holds the Else keyword, any line terminators and
 * the block of statements that follows. GetChildRole tags those children with roles 101, 102 and
 * 39, and the getters read them back. SetBlock edits the block in place by walking the children in
 * the same way SetExpression does in the ElseIf directive.
 */
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
#pragma warning disable 109
namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
  internal class ElseStatementStub : VBCompositeElement, IElseStatementNode, IElseStatement
  {
    #region Roles
    public const short ELSE_KEYWORD = 101;
    public const short LINE_TERMINATOR = 102;
    public const short VB_BLOCK = 39;
    #endregion
    #region Constructor
    internal ElseStatementStub() : base(ElementType.ELSE_STATEMENT) { }
    #endregion
    #region Factory
    #endregion
    #region Misc
    public override void Accept(ElementVisitor visitor) { visitor.VisitElseStatement(this); }
    public override void Accept(TreeNodeVisitor visitor) { visitor.VisitElseStatementNode(this); }
    public override short GetChildRole(TreeElement child) {
      if (child.type == TokenType.ELSE_KEYWORD) return (short)101;
      if (child.type == TokenType.LINE_TERMINATOR) return (short)102;
      if (child.type == ElementType.BLOCK) return (short)39;
      return 0;
    }
    #endregion
    #region IElseStatementNode Members
    public IBlockNode Block {
      get { return (IBlockNode) FindChildByRole((short)39); }
    }
    public ITokenNode ElseKeyword {
      get { return (ITokenNode) FindChildByRole((short)101); }
    }
    /// <summary>
    /// Gathers all line terminator tokens through role 102; there may be none or several.
    /// </summary>
    public ITokenNode[] lineTerminator {
      get { return (ITokenNode[]) base.FindChildrenByRole((short)102, EmptyArrays.EMPTY_ITokenNode); }
    }
    /// <summary>
    /// Returns the block now in the tree, or null when param is null or the first filtered child is
    /// not Else. For `Else`, a terminator and a block B, SetBlock(C) replaces B with C and returns
    /// C, while SetBlock(null) deletes B and returns null.
    /// </summary>
    public virtual IBlockNode SetBlock(IBlockNode param) {
      using (WriteLockCookie.Create(IsPhysical())) {
        var current = (TreeElement) null;
        var next = (TreeElement) null;
        var oldParam = (TreeElement) null;
        next = GetNextFilteredChild(current);
        if (next == null) return (IBlockNode) oldParam;
        if (next.type == TokenType.ELSE_KEYWORD) current = next;
        else return (IBlockNode) oldParam;
        // Skips every line terminator after Else, so the existing block is looked for past all of
        // them and a new block lands after the last one.
        while ((next = GetNextFilteredChild(current)) != null && next.type == TokenType.LINE_TERMINATOR)
          current = next;
        if (next == null) {
          if (param == null) return null;
          oldParam = current = (TreeElement) ModificationUtil.AddChildAfter(this, current, param);
        }
        else if (next.type == ElementType.BLOCK) {
          if (param != null) {
            oldParam = current = (TreeElement) ModificationUtil.ReplaceChild(next, param);
          }
          else {
            current = GetNextFilteredChild(next);
            ModificationUtil.DeleteChild(next);
          }
        }
        else {
          // A child other than a block follows the terminators, so the new block is inserted
          // before that child.
          if (param == null) return null;
          oldParam = (TreeElement) ModificationUtil.AddChildBefore(next, param);
          current = next;
        }
        return (IBlockNode) oldParam;
      }
    }
    #endregion
    #region User code
    public override string ToString() { return "IElseStatement"; }
    #endregion
  }
}
