/*
 * Adds a new temporary tool as a tab next to the tool whose id the data context gives under
 * MyListBox.ToolIdConstant, filled with a MyListBox.
 */
using JetBrains.MelbeTra.ActionManagement;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.WindowManagement.Controls;
using JetBrains.MelbeTra.WindowManagement.Impl;

namespace JetBrains.MelbeTra.WindowManagement.Test
{
	[ActionHandler("WindowManagerTest.Tab")]
	public class AddByTabAction : AddActionHandler
	{
		public override void Execute(IDataContext context, DelegateExecute nextExecute)
		{
			string targetToolId = (string) context.GetData(MyListBox.ToolIdConstant);

			// The counter goes up after each call, so each registration gets a different "temp"
			// name.
			string toolName = WindowManagerBase.Instance.RegisterTemporaryTool("temp" + ourCount++,
				ToggleImageButton.GetImage(ToggleImageButton.EImageIndex.IMG_PINNED));
			NextTabLayout layout = new NextTabLayout(targetToolId,
				new SingleToolContentLayout(toolName), ourBefore);
			WindowManagerBase.Instance.AddTool(new ToolContent(toolName,
				true, null, new MyListBox(toolName)), layout);
			// Flipping the flag makes the next call pass the opposite value to NextTabLayout.
			ourBefore = !ourBefore;
		}
	}
}
