/*
 * Runs a search into a find results window, tracks the current window and closes windows.
 */
namespace JetBrains.MelbeTra.IDE.Search.FindResults
{
	public interface IFindWindowsManager
	{
		void CloseWindow(IFindResultWindow window);
		
		bool ContainsFocus 
		{
			get  ;
		}
	
		IFindResultWindow CurrentWindow
		{
			get  ;
		}

		void ExecuteSearch(ISearch search, object[] results);
	}
}
