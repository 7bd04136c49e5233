/*
 * End-region directive node that exposes the start-region directive node it belongs to.
 */
namespace JetBrains.MelbeTra.Psi
{
	public interface IEndRegionPreprocessorNode : IPreprocessorDirectiveNode, ITreeNode
	{
		IStartRegionPreprocessorNode StartRegion { get; }
	}
}
