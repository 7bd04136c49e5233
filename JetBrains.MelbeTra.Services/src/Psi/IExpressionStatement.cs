/*
 * Statement element wrapping one expression, readable and replaceable.
 */
namespace JetBrains.MelbeTra.Psi
{
	public interface IExpressionStatement : IStatement, _IStatement, IElement
	{
		IExpression Expression { get; }
		
		IExpression SetExpression(IExpression param);
	}
}
