using System;
using System.Drawing;

namespace JetBrains.MelbeTra.WindowManagement
{
	/// <summary>
	/// Returning false from an ObjectClosingHandler is the only way a handler can signal its
	/// answer; the meaning of the result is left to the caller.
	/// </summary>
	public delegate void StringChangedHandler(string newValue);
	public delegate bool ObjectClosingHandler(Object closingObject);
	public delegate void ObjectClosedHandler(Object closedObject);

	/// <summary>
	/// Interface for Tool related logical data. Such description objects could be easily serialized.
	/// </summary>
	public interface IToolDescriptor
	{
		/// <summary>
		/// Returns the tool window id for this instance of class.
		/// </summary>
		string Id { get; }

		/// <summary>
		/// Gets an object that is used as an icon of the tool window.
		/// </summary>
		Image Image { get; }

		/// <summary>
		/// Obtains the tool display name.
		/// </summary>
		string Name { get; }

		/// <summary>
		/// This string will be added in brackets to caption
		/// </summary>
		string ShortcutString { get; }
	}
}
