/*
 * Two test action handlers whose availability is opposite: the add action's Update returns true
 * only while the data context holds no TestActionGroup, and the remove action's Update returns
 * true only while it does.
 */
using JetBrains.MelbeTra.ActionManagement;
using JetBrains.MelbeTra.Shell;

namespace JetBrains.MelbeTra.WindowManagement.Test
{
	[ActionHandler("WindowManagerTest.AddAction")]
	public class AddActionsHandler : IActionHandler
	{
		public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
		{
			return context.GetData(WindowManagerTest.TestActionGroup) == null;
		}

		/// <summary>
		/// Does nothing when run.
		/// </summary>
		public void Execute(IDataContext context, DelegateExecute nextExecute)
		{
		}
	}

	[ActionHandler("WindowManagerTest.RemoveAction")]
	public class RemoveActionsHandler : IActionHandler
	{
		public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
		{
			return context.GetData(WindowManagerTest.TestActionGroup) != null;
		}

		/// <summary>
		/// Does nothing when run.
		/// </summary>
		public void Execute(IDataContext context, DelegateExecute nextExecute)
		{
		}
	}
}
