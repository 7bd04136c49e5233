/*
 * Exposes a comment token's kind and its text as a tree node.
 */
namespace JetBrains.MelbeTra.Psi
{
	public interface ICommentNode : ITokenNode, ITreeNode
	{
		CommentType CommentType { get; }
		string CommentText      { get; }
	}
}
