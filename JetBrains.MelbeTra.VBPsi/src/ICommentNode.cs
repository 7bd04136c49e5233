/*
 * Declares a comment token that adds its comment text to ITokenNode.
 */
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.VB.Psi
{
	public interface ICommentNode : ITokenNode
	{
		string CommentText { get; }
	}
}
