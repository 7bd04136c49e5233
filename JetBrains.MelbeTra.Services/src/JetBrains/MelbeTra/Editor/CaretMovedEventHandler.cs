using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Editor
{
	/// <summary>
	/// Delegate for caret moved event.
	/// </summary>
	public delegate void CaretMovedEventHandler(CaretMovedEventArgs e);
}
