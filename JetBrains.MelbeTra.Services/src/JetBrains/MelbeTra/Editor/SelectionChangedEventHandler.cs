namespace JetBrains.MelbeTra.Editor
{
	/// <summary>
	/// Delegate for selection changed event.
	/// </summary>
	public delegate void SelectionChangedEventHandler(SelectionChangedEventArgs args);
}
