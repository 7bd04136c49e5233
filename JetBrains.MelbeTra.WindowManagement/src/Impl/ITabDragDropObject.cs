using JetBrains.MelbeTra.TabControl;

namespace JetBrains.MelbeTra.WindowManagement.Impl 
{
	/// <summary>
	/// Represents a coupled TabControl - TabPage.
	/// </summary>
	public interface ITabDragDropObject: IDragDropObject
	{
		/// <summary>
		/// The control and page are kept together so a drop can find the page's current owner.
		/// </summary>
		ITabControl TabControl { get; }
		ITabPage TabPage { get; }
	}
}
