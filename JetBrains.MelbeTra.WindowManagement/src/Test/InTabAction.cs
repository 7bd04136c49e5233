/*
 * Always-enabled test action that registers a temporary tool "Temp-1" without an image and adds it
 * to the "Debug" tabbed layout, with a plain button as its content.
 */
using JetBrains.MelbeTra.ActionManagement;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.WindowManagement.Impl;

namespace JetBrains.MelbeTra.WindowManagement.Test
{
  [ActionHandler("WindowManagerTest.InTabAction")]
  public class InTabAction : IActionHandler
  {
		public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
		{
			return true;
		}

		public void Execute(IDataContext context, DelegateExecute nextExecute)
		{
			// The name returned here, not the literal, is what the layout and content use.
			string toolName = WindowManagerImpl.Instance.RegisterTemporaryTool("Temp-1", null);
			InTabbedLayout layout = new InTabbedLayout("Debug", false, new SingleToolContentLayout(toolName));
			ToolContent toolContent = new ToolContent(toolName,
				true, null, new System.Windows.Forms.Button());
			WindowManagerImpl.Instance.AddTool(toolContent, layout);
		}
	}
}
