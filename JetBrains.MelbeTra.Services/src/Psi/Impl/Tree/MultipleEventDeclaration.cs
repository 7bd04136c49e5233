/*
 * Groups several event declarations under one node that owns their modifiers list and a single doc
 * comment block. XMLDocUtil reads and replaces that block.
 */
namespace JetBrains.MelbeTra.Psi.Impl.Tree
{
    internal class MultipleEventDeclaration : MultipleEventDeclarationStub, IModifiersListOwnerNode,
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
