/*
 * Registers the "MacrosEditor.Add" action. Its update hook always reports the action as available,
 * and running it asks the shared MacrosManager to add a macros.
 */
using JetBrains.MelbeTra.ActionManagement;

namespace JetBrains.MacrosEditor.ActionHandlers
{
	/// <summary>
	/// Summary description for Add.
	/// </summary>
	[ActionHandler("MacrosEditor.Add")]
  internal class AddActionHandler : IActionHandler
  {
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      return true;
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      MacrosManager.Instance.AddMacros();
    }
	}
}
