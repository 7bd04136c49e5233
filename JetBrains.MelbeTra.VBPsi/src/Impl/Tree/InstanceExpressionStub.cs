/*
 * Tree node for an instance expression made of one keyword token, which is MyBase, Me or MyClass.
 * It dispatches to both the element visitor and the tree node visitor.
 */
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
using JetBrains.MelbeTra.VB.Psi;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
  internal class InstanceExpressionStub : VBExpressionBase, IInstanceExpressionNode, IInstanceExpression
  {
    #region constants

    public const short INSTANCE = 101;

    #endregion

    internal InstanceExpressionStub() : base(ElementType.INSTANCE_EXPRESSION)
    {
    }

    public override void Accept(ElementVisitor visitor)
    {
      visitor.VisitInstanceExpression(this);
    }

    public override void Accept(TreeNodeVisitor visitor)
    {
      visitor.VisitInstanceExpressionNode(this);
    }

    /// <summary>
    /// All three keywords share the INSTANCE role, so Instance returns whichever one the node holds
    /// without telling them apart. To learn which keyword it is, inspect the token's type.
    /// </summary>
    public override short GetChildRole(TreeElement child)
    {
      if (child.type == TokenType.MYBASE_KEYWORD) return INSTANCE;
      if (child.type == TokenType.ME_KEYWORD) return INSTANCE;
      if (child.type == TokenType.MYCLASS_KEYWORD) return INSTANCE;
      return 0;
    }

    public ITokenNode Instance
    {
      get
      {
        return (ITokenNode) FindChildByRole(INSTANCE);
      }
    }

    public override string ToString()
    {
      return "IInstanceExpression";
    }
  }
}
