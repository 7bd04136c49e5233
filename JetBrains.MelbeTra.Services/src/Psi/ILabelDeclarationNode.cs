/*
 * Declaration node of a label, whose name identifier can be read and replaced.
 */
namespace JetBrains.MelbeTra.Psi
{
	public interface ILabelDeclarationNode : IDeclarationNode, _IDeclarationNode, ITreeNode
	{
		IIdentifierNode LabelNameIdentifier { get; }
		IIdentifierNode SetLabelNameIdentifier(IIdentifierNode param);
	}
}
