/*
 * Handles "MacrosEditor.Assign". It is enabled only while an editor exists and has a selected
 * item, and running it passes hotkey assignment to MacrosManager.Assign.
 */
using JetBrains.MelbeTra.ActionManagement;

namespace JetBrains.MacrosEditor.ActionHandlers
{
	/// <summary>
	/// Summary description for Assign.
	/// </summary>
  [ActionHandler("MacrosEditor.Assign")]
  internal class AssignActionHandler : IActionHandler 
  {
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      // The && short-circuits, so ItemIsSelected is never called on a null editor.
      return ( (MacrosManager.Instance.Editor != null) && MacrosManager.Instance.Editor.ItemIsSelected() ); 
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      MacrosManager.Instance.Assign();
    }
  }
}
