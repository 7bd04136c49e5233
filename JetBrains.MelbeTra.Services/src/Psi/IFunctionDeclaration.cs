/*
 * Declaration element with a block body, replaceable through SetBody.
 */
namespace JetBrains.MelbeTra.Psi
{
	public interface IFunctionDeclaration : IDeclaration, _IDeclaration, IElement
	{
		IBlock Body { get; }
		IBlock SetBody(IBlock param);
	}
}
