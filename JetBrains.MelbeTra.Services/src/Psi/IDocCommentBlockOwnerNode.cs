/*
 * A node whose attached doc comment block can be read and replaced.
 */
namespace JetBrains.MelbeTra.Psi
{
	public interface IDocCommentBlockOwnerNode : ITreeNode
	{
		IDocCommentBlockNode GetDocCommentBlockNode();
		void SetDocCommentBlockNode(IDocCommentBlockNode node);
	}
}
