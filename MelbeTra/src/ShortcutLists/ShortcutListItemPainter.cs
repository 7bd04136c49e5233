using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.Lookup;
using JetBrains.UI.Components;
using JetBrains.UI.Components.CustomListBox;
using JetBrains.MelbeTra.Util;
using Colors=JetBrains.UI.Components.Colors;

namespace MelbeTra.ShortcutLists
{
	/// <summary>
	/// Provides special painter for <code>ShortcutListItemDescriptor</code>
	/// </summary>
	public class ShortcutListItemPainter: IListItemPainter, IItemPainter
	{
		private ArrayList myItems = new ArrayList();
		private CustomListBox myListBox;

		/// <summary>
		/// space between shortcut and text
		/// </summary>
		public const int SPACE = 20;

		/// <summary>
		/// Initializes painter
		/// </summary>
		public ShortcutListItemPainter()
		{
			myListBox = null;
		}

		#region IListItemPainter Members
		/// <summary>
		/// Adds known handled item to list. Does some assertions, so throws exception if item is not handled ans regular item.
		/// </summary>
		/// <param name="item">item to add ti list</param>
		public void Add(IListItemDescriptor item)
		{
			// Only ShortcutListItemDescriptor items may be added, because Draw and GetSize cast to
			// that type.
			Logger.Assert(item is ShortcutListItemDescriptor);
			myItems.Add(item);
		}

		/// <summary>
		/// Clears all regular items from list.
		/// </summary>
		public void Clear()
		{
			myItems.Clear();
		}

		/// <summary>
		/// Tell we hasn't known object -> tell we hasn't done it.
		/// </summary>
		/// <param name="width">width to constrain</param>
		/// <param name="hDC">drawing context</param>
		/// <returns></returns>
		public bool ConstrainToWidth(int width, IntPtr hDC)
		{
			return false;
		}

		/// <summary>
		/// Nothing to reset.
		/// </summary>
		public void ResetConstraints()
		{
		}

		/// <summary>
		/// Listbox which uses painter.
		/// </summary>
		public CustomListBox ListBox
		{
			get
			{
				return myListBox;
			}
			set
			{
				myListBox = value;
			}
		}
		#endregion

		#region IItemPainter Members
		/// <summary>
		/// Calculates size of the item
		/// </summary>
		/// <param name="item">item to calc size for</param>
		/// <param name="g">graphics for calculations</param>
		/// <returns></returns>
		public System.Drawing.Size GetSize(object item, Graphics g)
		{
			ShortcutListItemDescriptor descriptor = item as ShortcutListItemDescriptor;
			if (descriptor != null)
			{
				IntPtr hdc = g.GetHdc();
				JetBrains.UI.RichText.RichText shortcut;
				System.Drawing.Size itemSize;
				try
				{
					shortcut = LookupUtil.FormatLookupString(descriptor.SearchText);
					// Width is description, 30 pixels of padding, then shortcut width; height
					// comes from the shortcut text only.
					itemSize = new System.Drawing.Size((int) (descriptor.RichText.GetSize(hdc).Width + 30f + shortcut.GetSize(hdc).Width), (int) shortcut.GetSize(hdc).Height);
				}
				finally
				{
					// The HDC must be released before Graphics is used again, even if measuring
					// throws.
					g.ReleaseHdc(hdc);
				}
				return itemSize;
			}
			return new System.Drawing.Size();
		}

		/// <summary>
		/// Tells whether list box item is handled by this painter.
		/// </summary>
		/// <param name="item">item to verify</param>
		/// <returns></returns>
		public bool IsHandled(object item)
		{
			return myItems.Contains(item);
		}

		/// <summary>
		/// Draws regular item
		/// </summary>
		/// <param name="item">item to draw</param>
		/// <param name="g">graphics to output to</param>
		/// <param name="boundRect">item coordinates</param>
		/// <param name="drawSelected">should be drawn selected?</param>
		public void Draw(object item, Graphics g, Rectangle boundRect, bool drawSelected)
		{
			if (!IsHandled(item))
				return;
			ShortcutListItemDescriptor descriptor = (ShortcutListItemDescriptor) item;
			// calculate rectangle for item image
			Rectangle lItemRect = CalculateItemRectangle(item, boundRect);
			// calculate rectangle for item itself
			Rectangle lContentRect = CalculateContentRectangle(item, g, lItemRect);

			// Centres the content vertically when it is shorter than the row.
			if (lContentRect.Height < lItemRect.Height)
			{
				int lAdjust = (lItemRect.Height - lContentRect.Height) / 2;
				lContentRect.Y += lAdjust;
			}

			g.FillRectangle(new SolidBrush(myListBox.BackColor), boundRect);
			JetBrains.UI.RichText.RichText shortcut;
			JetBrains.UI.RichText.RichText lookupItem;
			if (drawSelected)
			{
				Color background = Colors.ListSelectionBackColor(myListBox.Focused);
				// Selected items draw with clones so that SetColors leaves the descriptor's shared
				// RichText untouched.
				shortcut = (JetBrains.UI.RichText.RichText) LookupUtil.FormatLookupString(descriptor.SearchText).Clone();
				lookupItem = (JetBrains.UI.RichText.RichText) descriptor.RichText.Clone();
				g.FillRectangle(new SolidBrush(background), lItemRect);
				shortcut.SetColors(SystemColors.HighlightText, background);
				lookupItem.SetColors(SystemColors.HighlightText, background);
			}
			else
			{
				shortcut = LookupUtil.FormatLookupString(descriptor.SearchText);
				lookupItem = descriptor.RichText;
			}

			// dump image to gfx
			Image image = descriptor.Image;
			if (image != null)
				g.DrawImage(image, boundRect.Left, boundRect.Top);

			// save clipping region of gfx
			Region lClipRgn = g.Clip;
			// set clipping region to item bounds
			g.SetClip(lItemRect);

			IntPtr lHdc = g.GetHdc();
			try
			{
				shortcut.Draw(lHdc, lContentRect);
				int lShortcutWidth = shortcut.GetSize(lHdc).ToSize().Width;
				// The description starts SPACE pixels after the shortcut's measured width, and its
				// width runs to the right edge of boundRect.
				int lDelta = lShortcutWidth + SPACE;
				lContentRect.X += lDelta;
				lContentRect.Width = boundRect.Width - lContentRect.X;
				lookupItem.Draw(lHdc, lContentRect);
			}
			finally
			{
				g.ReleaseHdc(lHdc);
			}

			// restore clipping for all gfx
			g.SetClip(lClipRgn, System.Drawing.Drawing2D.CombineMode.Replace);

			// The focus frame is drawn only for the selected item while the list has focus.
			if (drawSelected && myListBox.Focused)
				DrawDottedRectangle(g, lItemRect);
		}

		private Rectangle CalculateItemRectangle(object item, Rectangle boundRect)
		{
			Rectangle lItemRect = boundRect;
			int lOffset = CalculateOffset(item);
			lItemRect.X += lOffset;
			lItemRect.Width -= lOffset;

			return lItemRect;
		}

		private int CalculateOffset(object item)
		{
			return 0;
		}

		private Rectangle CalculateContentRectangle(object item, Graphics g, Rectangle rect)
		{
			return new Rectangle(rect.Location, GetSize(item, g)) { Width = rect.Width };
		}

		private void DrawDottedRectangle(Graphics g, Rectangle rect)
		{
			Pen lPen = new Pen(new System.Drawing.Drawing2D.HatchBrush(System.Drawing.Drawing2D.HatchStyle.Percent50, SystemColors.Highlight, Color.Black));
			g.DrawRectangle(lPen, rect);
		}
		#endregion
	}
}
