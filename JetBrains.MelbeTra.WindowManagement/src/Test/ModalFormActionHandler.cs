/*
 * Always-enabled test action that opens a new ModalTestForm through WindowUtil.ShowDialog.
 */
using JetBrains.MelbeTra.ActionManagement;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.UI;

namespace JetBrains.MelbeTra.WindowManagement.Test
{
	[ActionHandler("WindowManagerTest.ModalForm")]
	public class ModalFormActionHandler : IActionHandler
	{
		public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
		{
			return true;
		}

		public void Execute(IDataContext context, DelegateExecute nextExecute)
		{
      WindowUtil.ShowDialog(new ModalTestForm());
		}
	}
}
