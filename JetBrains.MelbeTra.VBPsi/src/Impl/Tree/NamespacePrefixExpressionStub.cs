/*
 * Represents a namespace prefix expression whose only role-tagged child is its name keyword.
 * Global and My both map to role 101, so Name returns whichever of the two tokens is present, and
 * any other child gets role 0.
 */
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
#pragma warning disable 109
namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
  internal class NamespacePrefixExpressionStub : VBExpressionBase, INamespacePrefixExpressionNode, INamespacePrefixExpression
  {
    #region Roles
    public const short NAME = 101;
    #endregion
    #region Constructor
    internal NamespacePrefixExpressionStub() : base(ElementType.NAMESPACE_PREFIX_EXPRESSION) { }
    #endregion
    #region Factory
    #endregion
    #region Misc
    public override void Accept(ElementVisitor visitor) { visitor.VisitNamespacePrefixExpression(this); }
    public override void Accept(TreeNodeVisitor visitor) { visitor.VisitNamespacePrefixExpressionNode(this); }
    public override short GetChildRole(TreeElement child) {
      if (child.type == TokenType.GLOBAL_KEYWORD) return (short)101;
      if (child.type == TokenType.MY_KEYWORD) return (short)101;
      return 0;
    }
    #endregion
    #region INamespacePrefixExpressionNode Members
    /// <summary>
    /// Returns the keyword token itself, Global or My, as found through role 101, and not any
    /// namespace it refers to.
    /// </summary>
    public ITokenNode Name {
      get { return (ITokenNode) FindChildByRole((short)101); }
    }
    #endregion
    #region User code
    public override string ToString() { return "INamespacePrefixExpression"; }
    #endregion
  }
}
