/*
 * Element view of a ternary expression: the condition and both results are readable, and each Set
 * method replaces one operand and returns an expression.
 */
namespace JetBrains.MelbeTra.Psi
{
	public interface IConditionalTernaryExpression : IExpression, _IExpression, IElement
	{
		IExpression ConditionOperand { get; }
		IExpression ElseResult      { get; }
		IExpression ThenResult      { get; }
		
		IExpression SetConditionOperand(IExpression param);
		IExpression SetElseResult(IExpression param);
		IExpression SetThenResult(IExpression param);
	}
}
