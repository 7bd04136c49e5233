/*
 * Handles "MacrosEditor.New". It is always available, and running it asks MacrosManager to create
 * a new macros.
 */
using JetBrains.MelbeTra.ActionManagement;

namespace JetBrains.MacrosEditor.ActionHandlers
{
	/// <summary>
	/// Summary description for New.
	/// </summary>
  [ActionHandler("MacrosEditor.New")]
  internal class NewActionHandler : IActionHandler
  {
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      return true; 
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      MacrosManager.Instance.NewMacros();
    }
	}
}
