/*
 * Handles "MacrosEditor.ClearOutput". It always reports itself available, and running it clears
 * the output of the editor held by MacrosManager.
 */
using JetBrains.MelbeTra.ActionManagement;

namespace JetBrains.MacrosEditor.ActionHandlers
{
	/// <summary>
	/// Summary description for ClearOutput.
	/// </summary>
  [ActionHandler("MacrosEditor.ClearOutput")]
  internal class ClearOutputActionHandler : IActionHandler 
  {
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      // Availability here does not depend on whether an editor exists.
      return true;
    }

     public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      MacrosManager.Instance.Editor.ClearOutput();
    }
  }
}
