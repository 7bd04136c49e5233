using JetBrains.MelbeTra.Util;

namespace Psi
{
	/// <summary>
	/// GetNameRange gives the text range of the declared name only.
	/// </summary>
	public interface IDeclarationNode : _IDeclarationNode, ITreeNode
	{
		TextRange GetNameRange();
	}
}
