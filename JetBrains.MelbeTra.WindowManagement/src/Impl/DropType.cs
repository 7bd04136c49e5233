namespace JetBrains.MelbeTra.WindowManagement.Impl
{
	/// <summary>
	/// Possible locations to drop a tool window. The first 4 values match the ESide enum.
	/// </summary>
	public enum DropType : int
	{
		/// <summary>
		/// The first four values cast directly to and from ESide. DROP_TAB follows as 4, outside
		/// the ESide range.
		/// </summary>
		DROP_LEFT = (int) ESide.LEFT,
		DROP_BOTTOM = (int) ESide.BOTTOM,
		DROP_RIGHT = (int) ESide.RIGHT,
		DROP_TOP = (int) ESide.TOP,
		DROP_TAB
	};
}
