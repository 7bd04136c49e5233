namespace JetBrains.MelbeTra.Psi.Impl.Tree
{
  /// <summary>
  /// This is the implementation of BaseExpression
  /// </summary>
  internal abstract class BaseExpressionStub : ExpressionBase, IBaseExpressionNode, IPrimaryExpressionNode, IUnaryExpressionNode, IExpressionNode, _IExpressionNode, ITreeNode, IBaseExpression, IExpression, _IExpression, IElement
  {
    /// <summary>
    /// Role 35 tags the base keyword token; GetChildRole and the Base getter must agree on this
    /// value.
    /// </summary>
    public const ChildRole BASE = (ChildRole)35;
    /// <summary>
    /// Element type 175 also appears in the operand type lists of the bitwise expressions, so a
    /// base expression can stand as their operand.
    /// </summary>
    public BaseExpressionStub() : base(175)
    {
    }
    /// <summary>
    /// Calls the visitor.Visit*ElementType method
    /// </summary>
    /// <param name="visitor">
    /// The Visitor
    /// </param>
    public override void Accept(ElementVisitor visitor)
    {
      visitor.VisitBaseExpression(this);
    }
    /// <summary>
    /// Calls a visitor to visit this tree node
    /// </summary>
    /// <param name="visitor">
    /// Visitor implementation
    /// </param>
    public override void Accept(TreeNodeVisitor visitor)
    {
      visitor.VisitBaseExpressionNode(this);
    }
    /// <summary>
    /// Gets the child role for a subnode
    /// </summary>
    /// <param name="child">
    /// The child node to get the role for    /// </param>
    /// <returns>
    /// The child's role
    /// </returns>
    public override ChildRole GetChildRole(TreeElement child)
    {
      short _type = child.type;
      // Only type 14 gets a role; every other child, including whitespace or comments, reports
      // NONE.
      if (_type == 14)
      {
        return BASE;
      }
      return ChildRole.NONE;
    }
    public ITokenNode Base
    {
      get
      {
        // Yields null when no child of type 14 is present.
        return (ITokenNode)FindChildByRole(BASE);
      }
    }
    public override string ToString()
    {
      return "IBaseExpression";
    }
  }
}
