/*
 * Labeled statement element whose label declaration is replaceable.
 */
namespace JetBrains.MelbeTra.Psi
{
	public interface ILabelStatement : IStatement, _IStatement, IElement
	{
		ILabelDeclaration Label { get; }
		ILabelDeclaration SetLabel(ILabelDeclaration param);
	}
}
