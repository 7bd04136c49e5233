/*
 * Handles "MacrosEditor.Open". It is enabled only while an editor exists and has a selected item,
 * and running it has that editor open the selected entry.
 */
using JetBrains.MelbeTra.ActionManagement;

namespace JetBrains.MacrosEditor.ActionHandlers
{
	/// <summary>
	/// Summary description for Open.
	/// </summary>
    [ActionHandler("MacrosEditor.Open")]
  internal class OpenActionHandler : IActionHandler
  {
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      // The null check comes first, and the && short-circuit keeps ItemIsSelected from running on
      // a missing editor.
      return ( (MacrosManager.Instance.Editor != null) && MacrosManager.Instance.Editor.ItemIsSelected() );              
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      MacrosManager.Instance.Editor.Open(); 
    }

  }
}
