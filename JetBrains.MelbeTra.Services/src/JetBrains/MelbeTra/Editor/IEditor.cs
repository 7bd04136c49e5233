/*
 * A text editor window over a document. It exposes the document, focus and open state, and its
 * caret, selection, highlight and scrolling models. It converts among offsets, visual positions,
 * document coordinates and screen points. It raises key, click and mouse wheel events and can
 * simulate a typed character.
 */
using System.Drawing;
using System.Windows.Forms;
using JetBrains.MelbeTra.UI;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Editor
{
	/// <summary>
	/// Provides interface to text editor instance.
	/// </summary>
	public interface IEditor: IUserDataHolder,
		IWindow, IWin32Window
	{
		/// <summary>
		/// Settable, so the document shown in this editor can be swapped.
		/// </summary>
		IDocument Document { get; set; }
		bool IsFocused { get; }
		bool IsOpened { get; }
		void Activate();
		void Show();
		int GetLineHeight();

		ICaretModel CaretModel { get; }

		ISelectionModel SelectionModel { get; }

		IHighlightModel HighlightModel { get; }

		IScrollingModel ScrollingModel { get; }
		
		VisualPosition GetVisualPosition(int offset);		

		Point GetScreenPositionFromOffset(int offset);
		Point GetScreenPositionFromVisualPosition(VisualPosition visualPosition);
				
		int GetOffsetFromVisualPosition(VisualPosition visualPos);
		DocumentCoords GetCoordsFromVisualPosition(VisualPosition visualPos);

		void ScrollToCaret(ScrollType scrollType);
		void FillVirtualSpaceUntilCaret();

		event KeyPressedEventHandler KeyPressed;		
		void SimulateCharTyped(char c);

		/// <summary>
		/// Returns the window area stored under the given key.
		/// </summary>
		WindowArea GetArea(Key areaKey);

		event System.EventHandler Click;
		event MouseEventHandlerEx MouseWheel;
	}
}
