/*
 * Variable initializer made of one expression, which SetValue replaces.
 */
namespace JetBrains.MelbeTra.Psi
{
	public interface IExpressionInitializer : IVariableInitializer, IElement
	{
		IExpression Value { get; }
		
		IExpression SetValue(IExpression param);
	}
}
