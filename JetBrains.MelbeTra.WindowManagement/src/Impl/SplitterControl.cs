/*
 * A thin bar that lets the user drag the boundary between panes. During a left-button drag it
 * draws an XOR SplitterFrame at the pointer and raises SplitterMoving when the clamped position
 * changes. On release it erases the frame and raises SplitterMoved with the final position,
 * leaving the actual move to the handler. It also keeps itself stretched across its parent when
 * the parent resizes.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

using JetBrains.UI.Interop;
using JetBrains.MelbeTra.CommonControls;

namespace JetBrains.MelbeTra.WindowManagement.Impl
{
	public class SplitterControl : Panel
	{
		/// <summary>
		/// Bar thickness in pixels; SplitPaneControl reserves this much space per visible splitter.
		/// </summary>
		public const int WIDTH = 3;
		/// <summary>
		/// Sentinel meaning no explicit limit: Min falls back to 0, and Max to the parent's width
		/// or height.
		/// </summary>
		public const int USE_PARENT_BOUNDS = -65535;

		public delegate void SplitterMoveHandler(SplitterControl splitter, int pos);
		public event SplitterMoveHandler SplitterMoved;
		public event SplitterMoveHandler SplitterMoving;

		private Control myParent = null;
		private bool myIsHorizontal;

		private int myMin = USE_PARENT_BOUNDS;
		private int myMax = USE_PARENT_BOUNDS;
		private Point myPrevPoint;

		protected SplitterFrame myFrame = null;
		int myPrevPosition = -1;
		/// <summary>
		/// Distance from the splitter's leading edge to the grab point, so positions refer to the
		/// edge rather than to the pointer.
		/// </summary>
		int myOffset = 0;

		MouseButtons myMouseButton = 0;

		public SplitterControl(bool isHorizontal)
		{
			IsHorizontal = isHorizontal;

			this.SetStyle(ControlStyles.UserMouse, true);
			this.SetStyle(ControlStyles.Selectable, false);
			this.TabStop = false;

			if (isHorizontal)
				Width = WIDTH;
			else 
				Height = WIDTH;
		}

		#region Properties

		public bool IsHorizontal
		{
			get { return myIsHorizontal; }
			set
			{
				myIsHorizontal = value;
				// A horizontal splitter separates side-by-side panes, so it is a vertical bar
				// moved along X.
				Cursor = value ? Cursors.VSplit : Cursors.HSplit;
			}
		}

		public int Min
		{
			get
			{
				return myMin != USE_PARENT_BOUNDS ? myMin : 0;
			}
		}

		public int Max
		{
			get 
			{
				if (myMax != USE_PARENT_BOUNDS)
					return myMax;

				return IsHorizontal ? Parent.Width : Parent.Height;
			}
		}

		public void SetRange(int min, int max)
		{
			myMin = min;
			myMax = max;
		}

		#endregion

		/// <summary>
		/// Moves the SizeChanged subscription from the previous parent to the new one.
		/// </summary>
		protected override void OnParentChanged(EventArgs e)
		{
			base.OnParentChanged (e);

			if (myParent != null)
				myParent.SizeChanged -= new EventHandler(OnParentSizeChanged);

			if (Parent != null)
			{
				myParent = Parent;
				myParent.SizeChanged += new EventHandler(OnParentSizeChanged);
			}
		}

		/// <summary>
		/// Spans the full parent height (or width). When not shown, its thickness is 0, so it
		/// occupies no space.
		/// </summary>
		public void SetLocation(int pos, bool bShown)
		{
			int left = 0;
			int top = 0;
			int width = 0;
			int height = 0;
			if (bShown)
				width = height = WIDTH;

			if (IsHorizontal)
			{
				left = pos;
				height = Parent.Height;
			}
			else
			{
				top = pos;
				width = Parent.Width;
			}

			SetBounds(left, top, width, height);
		}

		/// <summary>
		/// Position along the moving axis: Left 150, grabbed at e.X 1 with the mouse now at e.X 41,
		/// gives 150 + 41 - 1 = 190, which is then clamped to Min..Max.
		/// </summary>
		protected int Position(MouseEventArgs e)
		{
			int ret = (IsHorizontal ? Left + e.X - myOffset : Top + e.Y - myOffset);
			return Math.Min(Max, Math.Max(Min, ret));
		}

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
			if (myMouseButton == 0 && e.Button == MouseButtons.Left)
			{
				myMouseButton = e.Button;
				myOffset = IsHorizontal ? e.X : e.Y;

				int pos = Position(e);
				myFrame = new SplitterFrame(this);

				if (SplitterMoving != null)
					SplitterMoving(this, pos);

				myPrevPosition = pos;
				myPrevPoint = MousePosition;
				myFrame.Draw( myPrevPoint );
			}				
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
			if (myMouseButton == MouseButtons.Left)
			{
				// Capture keeps move events arriving while the pointer is outside the thin bar.
				Capture = true;
				int pos = Position(e);

				if (myPrevPosition != pos)
				{
					// The old frame is erased before the handler runs, and the new one is drawn
					// after it.
					myFrame.Clear ( myPrevPoint );

					if (SplitterMoving != null)
						SplitterMoving(this, pos);

                    myPrevPosition = pos;
					myPrevPoint = MousePosition;
					myFrame.Draw( myPrevPoint );
				}
			}
		}

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);

			if (e.Button == myMouseButton)
			{
				myMouseButton = 0;
				myFrame.Clear ( MousePosition );
				myFrame = null;

				if (SplitterMoved != null)
					SplitterMoved(this, Position(e));

				// -1 marks that no drag is in progress.
				myPrevPosition = -1;
			}
			else
				Capture = true;
        }

		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave (e);

			if (myMouseButton == MouseButtons.Left)
				Capture = true;
		}

		/// <summary>
		/// Only the size is set, so the position assigned by SetLocation is kept.
		/// </summary>
		private void OnParentSizeChanged(object sender, EventArgs e)
		{
			int width = WIDTH;
			int height = WIDTH;

			if (IsHorizontal)
				height = Parent.Height;
			else
				width = Parent.Width;

			SetBounds(0, 0, width, height,
				BoundsSpecified.Width | BoundsSpecified.Height);
		}
	}
}
