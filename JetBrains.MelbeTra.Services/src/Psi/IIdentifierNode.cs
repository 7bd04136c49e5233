/*
 * Token node of an identifier, exposing its name as a string.
 */
namespace JetBrains.MelbeTra.Psi
{
	public interface IIdentifierNode : ITokenNode, ITreeNode
	{
		string Name { get; }
	}	
}
