using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.VB.Psi
{
    /// <summary>
    /// Gives preprocessor directive nodes a common, read-only Sharp token.
    /// </summary>
    public interface IPreprocessorDirectiveNode : IVBTreeNode
    {
        ITokenNode Sharp { get; }
    }
}
