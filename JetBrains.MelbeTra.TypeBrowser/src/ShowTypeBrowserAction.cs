/*
 * Menu action that opens and activates the type browser for the current solution; it is enabled
 * only when the data context holds a solution.
 */
using JetBrains.MelbeTra.ActionManagement;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.TypeBrowser
{
  [ActionHandler("ShowTypeBrowser")]
  public class ShowTypeBrowserAction : IActionHandler
  {
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      return context.GetData(DataConstants.SOLUTION) != null;
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      ISolution solution = context.GetData(DataConstants.SOLUTION);
      // Passing null opens the browser without navigating to any element.
      TypeBrowser.GetInstance(solution).Show(null, true);
    }
  }
}
