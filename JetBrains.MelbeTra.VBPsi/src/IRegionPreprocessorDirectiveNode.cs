/*
 * Extends the preprocessor directive node with read-only RegionWord and RegionName tokens.
 */
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.VB.Psi
{
    public interface IRegionPreprocessorDirectiveNode : IPreprocessorDirectiveNode
    {
        ITokenNode RegionName { get; }
        ITokenNode RegionWord { get; }
    }
}
