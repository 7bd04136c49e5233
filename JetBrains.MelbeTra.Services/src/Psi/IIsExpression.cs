/*
 * Element view of an is expression, whose operand expression is replaceable.
 */
namespace JetBrains.MelbeTra.Psi
{
	public interface IIsExpression : IExpression, _IExpression, IElement
	{
		 IExpression Operand { get; }

		 IExpression SetOperand(IExpression param);
	}
}
