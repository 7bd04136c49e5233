namespace JetBrains.MelbeTra.WindowManagement
{
	/// <summary>
	/// Stick to left, top, right or bottom side of the screen.
	/// </summary>
	public enum ESide
	{
		/// <summary>
		/// The values are cast into DockZone and DropType, so reordering these members changes
		/// those values.
		/// </summary>
		LEFT,
		BOTTOM,
		RIGHT,
		TOP
	}
}
