/*
 * Element view of a do loop: its body statement and its condition, both replaceable.
 */
namespace JetBrains.MelbeTra.Psi
{
	public interface IDoStatement : IStatement, _IStatement, IElement
	{
		IStatement Body { get; }
		IExpression Condition { get; }
		
		IStatement SetBody(IStatement param);
		IExpression SetCondition(IExpression param);
	}
}
