/*
 * Groups several field declarations under one node that owns their modifiers list and a single doc
 * comment block. The block is read and replaced through XMLDocUtil.
 */
namespace JetBrains.MelbeTra.Psi.Impl.Tree
{
    internal class MultipleFieldDeclaration : MultipleFieldDeclarationStub, IModifiersListOwnerNode,
                                              IDocCommentBlockOwnerNode, ITreeNode
    {
        public IDocCommentBlockNode GetDocCommentBlockNode()
        {
            return XMLDocUtil.GetDocCommentBlockNode(this);
        }

        public void SetDocCommentBlockNode(IDocCommentBlockNode node)
        {
            XMLDocUtil.SetDocCommentBlockNode(this, node);
        }
    }
}
