/*
 * Represents an `Exit` statement as a tree node: the Exit keyword gets role 20, and the keyword
 * naming what is exited gets role 102. Eight keywords share role 102: While, Do, For, Select,
 * Function, Sub, Property and Try. So for `Exit For`, ExitKind is the For token.
 */
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
#pragma warning disable 109
namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
  internal class ExitStatementStub : VBCompositeElement, IExitStatementNode, IExitStatement
  {
    #region Roles
    public const short VB_KEYWORD = 20;
    public const short EXIT_KIND = 102;
    #endregion
    #region Constructor
    internal ExitStatementStub() : base(ElementType.EXIT_STATEMENT) { }
    #endregion
    #region Factory
    #endregion
    #region Misc
    public override void Accept(ElementVisitor visitor) { visitor.VisitExitStatement(this); }
    public override void Accept(TreeNodeVisitor visitor) { visitor.VisitExitStatementNode(this); }
    public override short GetChildRole(TreeElement child) {
      if (child.type == TokenType.WHILE_KEYWORD) return (short)102;
      if (child.type == TokenType.DO_KEYWORD) return (short)102;
      if (child.type == TokenType.FOR_KEYWORD) return (short)102;
      if (child.type == TokenType.SELECT_KEYWORD) return (short)102;
      if (child.type == TokenType.FUNCTION_KEYWORD) return (short)102;
      if (child.type == TokenType.SUB_KEYWORD) return (short)102;
      if (child.type == TokenType.PROPERTY_KEYWORD) return (short)102;
      if (child.type == TokenType.EXIT_KEYWORD) return (short)20;
      if (child.type == TokenType.TRY_KEYWORD) return (short)102;
      return 0;
    }
    #endregion
    #region IExitStatementNode Members
    /// <summary>
    /// Returns the Exit token itself, found through role 20; ExitKind below returns whichever of
    /// the eight kind keywords is present.
    /// </summary>
    public ITokenNode ExitKeyword {
      get { return (ITokenNode) FindChildByRole((short)20); }
    }
    public ITokenNode ExitKind {
      get { return (ITokenNode) FindChildByRole((short)102); }
    }
    #endregion
    #region User code
    public override string ToString() { return "IExitStatement"; }
    #endregion
  }
}
