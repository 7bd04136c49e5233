namespace JetBrains.MelbeTra.ActionManagement
{
	/// <summary>
	/// Internal representation of group. Allows internal actionSystem UI classes create abstract groups
	/// </summary>
	interface IInternalActionGroupBase : IActionGroup
	{
		/// <summary>
		/// Group creates its own buttons, so each group type decides which button types appear on
		/// its toolbar.
		/// </summary>
		ToolBarButtonWithAction[] CreateToolbarButtons();
	}
}
