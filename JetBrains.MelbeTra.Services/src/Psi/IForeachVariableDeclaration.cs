/*
 * Element view of a foreach iteration variable, whose type is given as a replaceable reference
 * name.
 */
namespace JetBrains.MelbeTra.Psi
{
	public interface IForeachVariableDeclaration : IVariableDeclaration, _IVariableDeclaration, IDeclaration, _IDeclaration, IElement
	{
		IReferenceName ScalarTypeName { get; }
		
		IReferenceName SetScalarTypeName(IReferenceName param);
	}	
}
