/*
 * File syntax node that looks up one element, or an array of namespace declarations, by qualified
 * name.
 */
namespace JetBrains.MelbeTra.Psi
{
	public interface IFileNode : _IFileNode, ITypeAndNamespaceHolderNode, _ITypeAndNamespaceHolderNode, ITreeNode
	{
		IElement FindElementByQualifiedName(string fullyQualifiedName);
		INamespaceDeclaration[] FindByQualifiedName(string qualifiedName);
	}
}
