/*
 * A declaration syntax node that reports the text range of its name.
 */
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Psi
{
	public interface IDeclarationNode : _IDeclarationNode, ITreeNode
	{
		TextRange GetNameRange();
	}
}
