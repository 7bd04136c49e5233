/*
 * Element view of an if statement: the condition and the then and else statements, each
 * replaceable through a Set method.
 */
namespace JetBrains.MelbeTra.Psi
{
	public interface IIfStatement : IStatement, _IStatement, IElement
	{
		IExpression Condition { get; }
		IStatement Else { get; }
		IStatement Then { get; }
		
		IExpression SetCondition(IExpression param);
		IStatement SetElse(IStatement param);
		IStatement SetThen(IStatement param);
	}
}
