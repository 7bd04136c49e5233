/*
 * Syntax node for a this expression whose only role-bearing child is the this keyword, read back
 * through the This getter.
 */
namespace JetBrains.MelbeTra.Psi.Impl.Tree
{

	using JetBrains.MelbeTra.Shell;

	internal abstract class ThisExpressionStub : ExpressionBase, IThisExpressionNode
	{
		public const ChildRole THIS = (ChildRole)35;

		public ThisExpressionStub() : base(264)
		{
		}

		public override void Accept(ElementVisitor visitor)
		{
			visitor.VisitThisExpression((IThisExpression) this);
		}

		public override void Accept(TreeNodeVisitor visitor)
		{
			visitor.VisitThisExpressionNode(this);
		}

		/// <summary>
		/// Every child other than the this keyword gets ChildRole.NONE.
		/// </summary>
		public override ChildRole GetChildRole(TreeElement child)
		{
		short type = child.type;
		if (type == TokenType.THIS_KEYWORD)
		{
		return THIS;
		}

		   return ChildRole.NONE;
		}

		public ITokenNode This
		{
			get
			{
				return (ITokenNode) FindChildByRole(THIS);
			}
		}

		public override string ToString()
		{
			return "IThisExpression";
		}}
}
