/*
 * Handles "MacrosEditor.AddClass". The action is available only while MacrosManager holds a
 * current macros. Running it shows AddClassForm and, on OK, adds a class with the entered name to
 * that macros.
 */
using JetBrains.MelbeTra.ActionManagement;

namespace JetBrains.MacrosEditor.ActionHandlers
{
	/// <summary>
	/// Summary description for AddClass.
	/// </summary>
	[ActionHandler("MacrosEditor.AddClass")]
  internal class AddClassActionHandler : IActionHandler
  {
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      return (MacrosManager.Instance.Macros != null); 
    }

    /// <summary>
    /// Add new class handler
    /// </summary>
    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      AddClassForm addClassForm = new AddClassForm();
      // Cancelling or closing the dialog leaves the macros unchanged.
      if (addClassForm.ShowDialog()==System.Windows.Forms.DialogResult.OK) 
      {
        MacrosManager.Instance.Macros.AddClass(addClassForm.ClassName); 
      }
    }
  }
}
