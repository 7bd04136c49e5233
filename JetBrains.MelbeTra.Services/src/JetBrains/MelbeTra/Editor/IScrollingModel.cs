using JetBrains.MelbeTra.TextControl;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Editor
{
	/// <summary>
	/// Visible part of the editor and its scroll positions.
	/// </summary>
	public interface IScrollingModel
	{
		VisibleArea VisibleArea { get; }
		TextRange GetVisibleRange();
		/// <summary>
		/// Scrolls so that the given line is at the top.
		/// </summary>
		void SetVerticalScrollPosition(int firstVisibleLine);
		void SetHorizontalScrollPosition(int firstVisibleColumn);

		/// <summary>
		/// The text control's names: scrolling to the caret or to a position, as the type says.
		/// </summary>
		void ScrollToCaret(TextControlScrollType scrollType);
		void ScrollTo(VisualPosition position, TextControlScrollType scrollType);
		event VisibleAreaChangedEventHandler VisibleAreaChanged;
	}
}
