/*
 * Callbacks for custom drawing in an editor window: painting a rectangle with the given graphics,
 * mouse hover, leave and click at a point, and invalidation, each given the editor.
 */
using System.Drawing;

namespace JetBrains.MelbeTra.Editor
{
	public interface ICustomEditorWindowHandler
	{
		void Paint(IEditor editor, Graphics g, Rectangle r);
		void OnMouseHover(IEditor editor, Point cursorPosition);
		void OnMouseLeave(IEditor editor);	
		void OnMouseClick(IEditor editor, Point cursorPosition);	
		void Invalidate(IEditor editor);
	}
}
