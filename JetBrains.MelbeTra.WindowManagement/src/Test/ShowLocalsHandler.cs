/*
 * Two always-enabled test actions on the tool that WindowManagerTest.GetTool finds for "Locals".
 */
using JetBrains.MelbeTra.ActionManagement;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.WindowManagement.Impl;

namespace JetBrains.MelbeTra.WindowManagement.Test
{
	[ActionHandler("WindowManagerTest.ShowLocals")]
	public class ShowLocalsHandler : IActionHandler
	{
		public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
		{
			return true;
		}

		public void Execute(IDataContext context, DelegateExecute nextExecute)
		{
    	// Shows the tool through WindowManagerImpl.Instance.
    	WindowManagerImpl.Instance.ShowTool(WindowManagerTest.GetTool("Locals"));
		}
	}
	
	[ActionHandler("WindowManagerTest.ActivateLocals")]
	public class ActivateLocalsHandler : IActionHandler
	{
		public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
		{
			return true;
		}

		public void Execute(IDataContext context, DelegateExecute nextExecute)
		{
    	// Activates it through WindowManagerBase.Instance instead.
    	WindowManagerBase.Instance.ActivateTool(WindowManagerTest.GetTool("Locals"));
		}
	}
}
