namespace JetBrains.MelbeTra.VB.Psi
{
    /// <summary>
    /// Root of the tree-node view.
    /// </summary>
    public interface IVBTreeNode : JetBrains.MelbeTra.Psi.ITreeNode, JetBrains.MelbeTra.Psi.IElement
    {
        /// <summary>
        /// Dispatches to the visitor method for this node's concrete kind.
        /// </summary>
        void Accept(TreeNodeVisitor visitor);

        /// <summary>
        /// Both bases declare these; one name for callers of VB nodes.
        /// </summary>
        new string GetText();
        new JetBrains.MelbeTra.Util.TextRange GetTreeTextRange();
    }
}
