/*
 * Foreach statement element exposing the iteration variable's name as a string.
 */
namespace JetBrains.MelbeTra.Psi
{
	public interface IForeachStatement : _IForeachStatement, IStatement, _IStatement, IElement
	{
		string IteratorName { get; }
	}
}
