/*
 * Element view of an element access expression, with its arguments and a reference.
 */
namespace JetBrains.MelbeTra.Psi
{
	public interface IElementAccessExpression : _IElementAccessExpression, IArgumentsOwner, IExpression, _IExpression, IElement
	{
		IReference Reference { get; }
	}
}
