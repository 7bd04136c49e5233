using System.Drawing;
using System.Windows.Forms;

namespace JetBrains.MelbeTra.WindowManagement
{
	/// <summary>
	/// Used to delegate the drawing of drag frames back to another object, as an alternative to inhetitance.
	/// </summary>
	public interface IDragDropFrame
	{
		/// <summary>
		/// Called to clear any remains of earlier draw calls.
		/// </summary>
		/// <param name="screenPoint">Screen position that used in the earlier call to <see cref="Draw"/></param>
		void Clear(Point screenPoint);

		/// <summary>
		/// Called between mouse pressed and released events, this methods given the opportunity to draw on the current cursor position.
		/// </summary>
		/// <param name="screenPoint">Screen position to draw at.</param>
		void Draw(Point screenPoint);
	}

	/// <summary>
	/// Used to mark UI components and drag-drop source objects.
	/// Provides necessary information during dragging.
	/// </summary>
	public interface IDragDropObject
	{
		/// <summary>
		/// Queried during drag operation. Given the opportunity to cancel the drag operation, or to setup
		/// the delegated renderer of the drop presentation.
		/// </summary>
		/// <param name="screenPoint">Mouse position, screen coordinates.</param>
		/// <returns>A class instance or null to cancel the drgging operation.</returns>
		DragDropPresentation GetFloatingDropPresentation(Point screenPoint, Keys modifierKeys);

		/// <summary>
		/// Called when item dropped outside of the application's main window. 
		/// </summary>
		/// <param name="screenPoint">Mouse position, screen coordinates.</param>
		void DropItemFloating(Point screenPoint, Keys modifierKeys);
	}

	/// <summary>
	/// Registered with a component to supply the object being dragged from a point on it.
	/// </summary>
	public interface IDragDropObjectProvider
	{
		/// <summary>
		/// Returns a <see cref='IDragDropObject'/> instance, or null. Called during the dragging operation.
		/// </summary>
		/// <param name="point">Client position related to the component this instance was registered with.</param>
		IDragDropObject GetDropSource(Point point, MouseButtons mouseButtons);
	}

	/// <summary>
	/// Registered with a component to show where a dragged object would land and to accept the
	/// drop.
	/// </summary>
	public interface IDropTarget
	{
		/// <summary>
		/// Called to get the drag-drop highliting.
		/// </summary>
		/// <param name="point">Related to the component with which this this instance was registered.</param>
		DragDropPresentation GetDropPresentation(Point point, Keys modifierKeys, IDragDropObject src);

		/// <summary>
		/// Called when the dragging operation has successfully finished.
		/// </summary>
		/// <param name="point">Related to the component with which this this instance was registered.</param>
		void DropItem(Point point, Keys modifierKeys, IDragDropObject src);
	}
}
