/*
 * Declares something that can be minimized and reports changes to that state.
 */
namespace JetBrains.MelbeTra.WindowManagement.Impl
{
	public delegate void MinimizedChangedHandler(IMinimizable iMinimizable);
	
	public interface IMinimizable 
	{
		bool Minimized { get; set; }
		event MinimizedChangedHandler MinimizedChanged;
	}
}
