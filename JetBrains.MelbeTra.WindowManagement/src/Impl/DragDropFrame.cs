/*
 * Draws drag feedback frames directly onto the screen by inverting pixels through a checkerboard
 * brush. Because inversion undoes itself, drawing the same frame twice restores the screen, which
 * is how subclasses erase it. A frame is a region, usually a hollow rectangle built by
 * CreateDragFrame, optionally shifted by an offset.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using JetBrains.UI.Interop;

namespace JetBrains.MelbeTra.WindowManagement.Impl
{
	public class DragDropFrame
	{
		protected static int DEFAULT_INDENT = 4;

		private static IntPtr  myHalfToneBrush = System.IntPtr.Zero;

		protected Region myFrame = null;

		protected internal DragDropFrame()
		{
		}

		public DragDropFrame(Region frame, int dx, int dy)
		{
			// Cloned so that translating does not move the caller's region.
			myFrame = frame.Clone();
			myFrame.Translate(dx, dy);
		}

		/// <summary>
		/// Rectangles are combined with XOR, so areas where frames overlap cancel out.
		/// </summary>
		protected static Region CreateDragFrame(Rectangle[] rects, int indent) 
		{
			Region region = CreateDragFrame(rects[0], indent);
			for (int i = 1; i < rects.Length; i++)
				region.Xor(CreateDragFrame(rects[i], indent));

			return region;
		}

		protected internal DragDropFrame(Rectangle r)
		{
			myFrame = CreateDragFrame(r, DEFAULT_INDENT);
		}

		/// <summary>
		/// Returns a ring of thickness indent: a 100x50 rectangle with indent 4 keeps only the
		/// border left after removing the inner 92x42. If indent is not positive, or the rectangle
		/// is too small for two indents, the whole rectangle is filled.
		/// </summary>
		protected static Region CreateDragFrame(Rectangle rect, int indent) 
		{
			Region region = new Region(rect);
			if (indent <= 0 || rect.Width <= 2 * indent || rect.Height <= 2 * indent)
				return region;

			rect.Inflate(-indent, -indent);
			region.Xor(rect);

			return region;
		}

		public void Draw()
		{
			if (myFrame == null)
				return;
		    
			// Uses the screen device context; the region clips PatBlt so that only frame pixels
			// inside the clip box are inverted.
			IntPtr hdc = Win32Declarations.GetDC(IntPtr.Zero);
			using (Graphics g = Graphics.FromHdc(hdc))
			{
				IntPtr hrn = myFrame.GetHrgn(g);
				Win32Declarations.SelectClipRgn(hdc, hrn);

				RECT clip = new RECT();
				Win32Declarations.GetClipBox(hdc, ref clip);

				IntPtr halftoneBrush = GetHalfToneBrush();
				IntPtr hOldBrush = Win32Declarations.SelectObject(hdc, halftoneBrush);
				Win32Declarations.PatBlt(hdc, clip.left, clip.top, clip.right-clip.left,
					clip.bottom-clip.top, Win32Declarations.PATINVERT);
				// Restores the previous brush and clip, then frees the region handle and the
				// screen DC.
				Win32Declarations.SelectObject(hdc, hOldBrush);
				Win32Declarations.SelectClipRgn(hdc, IntPtr.Zero);
				Win32Declarations.DeleteObject(hrn);
				Win32Declarations.ReleaseDC(IntPtr.Zero, hdc);
			}
		}

		/// <summary>
		/// For a form, the offset is measured from its Location; other controls convert the
		/// position to client coordinates.
		/// </summary>
		public static Point MouseOffset(Control c)
		{
            if (c is Form)
                return new Point(Control.MousePosition.X - ((Form)c).Location.X, Control.MousePosition.Y - ((Form)c).Location.Y);
        
			return c.PointToClient(Control.MousePosition);
		}

		/// <summary>
		/// Created once and cached in a static field. The 8x8 bitmap alternates colours per pixel
		/// and again per column, producing a checkerboard that the BS_PATTERN brush tiles.
		/// </summary>
		protected static IntPtr GetHalfToneBrush()
		{
			if (myHalfToneBrush == System.IntPtr.Zero)
			{
				Bitmap bitmap = new Bitmap(8, 8, PixelFormat.Format32bppArgb);
				Color white = Color.FromArgb(255, 255, 255);
				Color black = Color.FromArgb(0, 0, 0);
				bool flag = true;
				for (int x = 0; x < 8; x++)
				{
					for (int y = 0; y < 8; y++)
					{
						bitmap.SetPixel(x, y, flag? white : black);
						flag = !flag;
					}
					flag = !flag;
				}

				IntPtr ptr1 = bitmap.GetHbitmap();
						
				LOGBRUSH logBrush = new LOGBRUSH();
				logBrush.lbStyle = Win32Declarations.BS_PATTERN;
				logBrush.lbHatch = (uint) ptr1.ToInt32();
                myHalfToneBrush = Win32Declarations.CreateBrushIndirect(ref logBrush);
			}

			return myHalfToneBrush;
		}

	}
}
