/*
 * Tree node marking an error, with a text description of it.
 */
namespace JetBrains.MelbeTra.Psi
{
	public interface IErrorElementNode : ITreeNode
	{
		string ErrorDescription   { get; }
	}
}
