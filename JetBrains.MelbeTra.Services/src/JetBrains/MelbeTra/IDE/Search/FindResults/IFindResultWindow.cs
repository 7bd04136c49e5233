/*
 * One find results window: it shows a search's results, exposes its search type, current node and
 * control, and moves between results.
 */
using System.Windows.Forms;



using JetBrains.MelbeTra.Psi;
namespace JetBrains.MelbeTra.IDE.Search.FindResults
{
	public interface IFindResultWindow 
	{
		SearchType SearchType 
		{
			get  ;			
		}

		IOccurenceNode Node 
		{
			get  ;			
		}

		Control Control 
		{
			get  ;			
		}

		bool ShowResults(ISearch search, object[] results);

		void NotifyClose();
		void NotifyLostFocus();
		void MovePrev();
		void MoveNext();
	}
}
