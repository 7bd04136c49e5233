namespace JetBrains.MelbeTra.WindowManagement.Impl
{
	/// <summary>
	/// Provides an objects that could come bindly uppon controls in containers.
	/// </summary>
	interface IToolControlHolder
	{
		/// <summary>
		/// Swaps one control for another inside its container, which keeps the container's layout
		/// position.
		/// </summary>
		void SubstituteItem(ToolControl itemOld, ToolControl itemNew);
		void RemoveItem(ToolControl item);
	}
}
