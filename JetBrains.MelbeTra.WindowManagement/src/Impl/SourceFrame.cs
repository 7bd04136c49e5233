/*
 * XOR drag frames that follow the mouse from the point where the drag began.
 */
using System.Windows.Forms;
using System.Drawing;
using JetBrains.UI.Interop;

namespace JetBrains.MelbeTra.WindowManagement.Impl
{
	public class SourceFrame : DragDropFrame, IDragDropFrame
	{
		protected Point myOriginalPoint;
		/// <summary>
		/// Original point is the point that was grabbed by user
		/// </summary>
		public Point OriginalPoint
		{
			get { return myOriginalPoint; }
		}
		/// <summary>
		/// The frame covers the rectangle obtained for the source control, and the mouse position
		/// at construction is kept as the grab point.
		/// </summary>
		public SourceFrame(Control src) : base(DropTypeUtil.ControlRectangle(src))
		{
			myOriginalPoint = Control.MousePosition;
		}

		/// <summary>
		/// Drawing again at the same point inverts the same pixels back, which erases the frame.
		/// </summary>
		public virtual void Clear(Point screenPoint)
		{
			Draw(screenPoint);
		}

		/// <summary>
		/// Shifts the frame by the mouse movement since the grab; for example, a grab at (100, 50)
		/// with the mouse now at (130, 45) moves it by (30, -5).
		/// </summary>
		public virtual void Draw(Point screenPoint)
		{
			DragDropFrame f = new DragDropFrame(myFrame, 
				screenPoint.X-myOriginalPoint.X, screenPoint.Y-myOriginalPoint.Y);
			f.Draw();
		}
	}

	/// <summary>
	/// Splitter drag'n'drop frame.
	/// Handles only the Horizontal and Vertical moves
	/// </summary>
	public class SplitterFrame : SourceFrame
	{
		bool myIsHorizontal;
		public SplitterFrame(SplitterControl src) : base(src)
		{
			myIsHorizontal = src.IsHorizontal;
		}

		/// <summary>
		/// Only the axis the splitter moves along is applied; a horizontal splitter keeps dy at 0.
		/// </summary>
		public override void Draw(Point screenPoint)
		{
			Point point = screenPoint;
			int dx=0;
			int dy=0;
			if (myIsHorizontal)
			{
				dx = point.X-myOriginalPoint.X;
			}
			else
			{
				dy = point.Y-myOriginalPoint.Y;
			}

			DragDropFrame df = new DragDropFrame(myFrame, dx, dy);
			df.Draw();
		}
	}
}
