using JetBrains.MelbeTra.TextControl;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Editor
{
	/// <summary>
	/// Provides operations on caret model - data abstracting the current caret position.
	/// </summary>
	public interface ICaretModel
	{
		/// <summary>
		/// Gets caret location
		/// </summary>
		/// <returns>0-origined offset of the caret</returns>
		int GetOffset();
		
		/// <summary>
		/// Screen row and column of the caret; these can differ from the document line and column,
		/// for example in virtual space.
		/// </summary>
		VisualPosition GetVisualPosition();
		
		/// <summary>
		/// Gets document coordinates (line and column number) of the caret
		/// </summary>
		/// <returns>Line and column number of the cursor</returns>
		DocumentCoords GetLogicalPosition();

		/// <summary>
		/// Moves caret to given offset
		/// </summary>
		/// <param name="offset">The new caret location</param>
		void MoveToOffset(int offset);

		/// <summary>
		/// The text control's names: the caret's offset, and moving it with a scroll to it.
		/// </summary>
		int Offset { get; }
		void MoveTo(int offset, TextControlScrollType scrollType);
		/// <summary>
		/// Raised after the caret position has changed.
		/// </summary>
		event CaretMovedEventHandler CaretMoved;
	}
}
