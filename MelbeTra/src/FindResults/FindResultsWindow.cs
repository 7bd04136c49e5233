/*
 * Creates find-usages result windows: FindUsagesWindowFactory builds a FindUsagesWindow, which
 * owns one FindUsagesTreeCtrl and forwards results, focus loss, navigation and closing to it,
 * answering only the search type and title itself.
 */
using System.Windows.Forms;
using JetBrains.MelbeTra.Psi.Resolve;
using JetBrains.MelbeTra.IDE.Search.FindResults;

namespace MelbeTra.FindResults
{
  public abstract class FindResultsWindowFactory
  {
    public abstract IFindResultWindow CreateWindow(IFindWindowsManager manager);
  }

  /// <summary>
  /// Find-usages result window that hands all work to a FindUsagesTreeCtrl.
  /// </summary>
  public class FindUsagesWindow : IFindResultWindow
  {
    private FindUsagesTreeCtrl myControl;

    public FindUsagesWindow(IFindWindowsManager manager)
    {
      // The window passes itself to the control it creates and keeps that one control until
      // NotifyClose disposes it.
      myControl = new FindUsagesTreeCtrl(manager, this);
    }

    public IOccurenceNode Node
    {
      get
      {
        return myControl.Node;
      }
    }

    /// <summary>
    /// Fixed to FindUsages whatever search is later handed to ShowResults.
    /// </summary>
    public SearchType SearchType
    {
      get
      {
        return SearchType.FindUsages;
      }
    }

    public Control Control
    {
      get
      {
        return myControl;
      }
    }

    public string Title
    {
      get
      {
        return "Find usages";
      }
    }

    /// <summary>
    /// Returns the control's result unchanged.
    /// </summary>
    public bool ShowResults(ISearch search, object[] results)
    {
      return myControl.ShowResults(search, results);
    }

    public void NotifyClose()
    {
      // The control is notified before it is disposed, so it still exists during its own close
      // handling.
      myControl.NotifyClose();
      myControl.Dispose();
    }

    public void NotifyLostFocus()
    {
      myControl.LostFocus();
    }

    public void MovePrev()
    {
      myControl.GoToPrevOccurence();
    }

    public void MoveNext()
    {
      myControl.GoToNextOccurence();
    }
  }

  public class FindUsagesWindowFactory : FindResultsWindowFactory
  {
    /// <summary>
    /// Each call builds a new window with its own new control.
    /// </summary>
    public override IFindResultWindow CreateWindow(IFindWindowsManager manager)
    {
      return new FindUsagesWindow(manager);
    }
  }    
}
