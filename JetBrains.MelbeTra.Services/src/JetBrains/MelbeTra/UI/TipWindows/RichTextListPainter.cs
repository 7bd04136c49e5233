/*
 * Draws a vertical list of rich-text items, one block per item, separated by thin gray lines, with
 * an optional outline around the selected item. Items become text blocks lazily: SetItems and
 * ConstrainToWidth mark the blocks stale, and the next GetSize or DrawTip rebuilds them, wrapping
 * to the width limit when one is set. GetSize reserves the same per-line spacing that DrawTip
 * uses, so the measured height matches what is drawn.
 */
using System.Drawing;

using JetBrains.UI.RichText;
using System;
using System.Collections;

namespace JetBrains.MelbeTra.UI.TipWindows
{
    public class RichTextListPainter : ITipPainter 
    {
        /// <summary>
        /// -1 means no limit; a positive value makes items wrap to that width minus 6 pixels of
        /// horizontal padding.
        /// </summary>
        private int mySizeConstrain = -1;
        private RichText[] myItems;
        private RichTextBlock[] myViewItems;
        private bool myViewItemsUpToDate;
        /// <summary>
        /// Index of the item to outline; -1 or any out-of-range value draws no outline. Changing it
        /// raises no event, so the owner must repaint.
        /// </summary>
        private int mySelectedLine = -1;

        public int SelectedLine
        {
            get { return mySelectedLine;}
            set {mySelectedLine = value;}
        }
        
        public void SetItems(RichText[] items) 
        {
            // A shallow copy, so later changes to the caller's array do not reach the painter; a
            // null array throws here.
            myItems = (RichText[]) items.Clone();
            myViewItemsUpToDate = false;
            if (SizeChanged != null) 
            {
                SizeChanged(this, System.EventArgs.Empty);
            }
            
            if (Invalidated != null) 
            {
                Invalidated(this, System.EventArgs.Empty);
            }
        }

        /// <summary>
        /// Items must already be set. Drawing starts 1 pixel down; each item takes its own height
        /// plus 2 pixels, and each gap between items takes a 1-pixel separator.
        /// </summary>
        public void DrawTip(Graphics g, Rectangle rect)
        {
            if (!myViewItemsUpToDate) 
            {
                CreateViewItems(g);
            }

            float locY = 1f;

            for (int i = 0; i < myViewItems.Length; i++) 
            {
                RichTextBlock viewItem = myViewItems[i];


                // The device context is taken and released for each item because GDI+ drawing on
                // g, such as the outline and separator below, fails while an HDC is held.
                IntPtr hdc = g.GetHdc();
                Rectangle rc;
                
				try 
                {
					float lineHeight = viewItem.GetSize(hdc).Height;

					rc = new Rectangle(new Point(rect.Location.X + 2, rect.Location.Y + (int) locY), new Size(rect.Size.Width-4, (int) lineHeight));
					viewItem.Draw(hdc, rc);
                        
					locY += lineHeight + 2f;
				} 
                finally 
                {
					g.ReleaseHdc(hdc);
				}

                // The outline is drawn one pixel outside the item's rectangle.
                if (i == mySelectedLine) {
                    g.DrawRectangle(new Pen(Color.LightBlue, 1), 
                        new Rectangle(rc.X - 1, rc.Y - 1, rc.Width + 2, rc.Height + 2));
                }

                if (i < myItems.Length - 1) 
                {
                    g.DrawLine(new Pen(new SolidBrush(Color.LightGray), 1), 
                        new Point(2, (int) locY), new Point(rect.Width - 3, (int) locY));

                    locY += 1f;
                }
            }
        }

        public void ConstrainToWidth(int width) 
        {
            mySizeConstrain = width;

            myViewItemsUpToDate = false;
        }

        /// <summary>
        /// Example: three items 14 pixels tall and at most 90 wide give a height of 3 × 16 + 2
        /// separators + 2 = 52 and a width of 90 + 6 = 96.
        /// </summary>
        public Size GetSize(Graphics g) 
        {
            if (!myViewItemsUpToDate) 
            {
                CreateViewItems(g);
            }
            
            
            int height = 0;
            int width = 0;
            
            IntPtr hdc = g.GetHdc();
			try 
            {
                
                for (int i = 0; i < myViewItems.Length; i++) 
                {
                    RichTextBlock richTextBlock = myViewItems[i];
                    
                    SizeF size = richTextBlock.GetSize(hdc);

                    height += (int) size.Height + 2; // add spacing

                    width = (int) Math.Max(width, size.Width);
                    
                    if (i < myItems.Length - 1) 
                    {
                        height += 1; // between lines line
                    }
                }
            }
			finally 
            {
				g.ReleaseHdc(hdc);
			}

            return new Size(width + 6, height + 2);
        }

        public event System.EventHandler SizeChanged;

        public event System.EventHandler Invalidated;

        private void CreateViewItems(Graphics g) 
        {
            ArrayList views = new ArrayList();
            
            IntPtr hdc = g.GetHdc();
            
            try 
            {
                foreach (RichText item in myItems) 
                {
                    RichTextBlock richTextBlock;

                    // A zero or negative limit leaves every item on a single unwrapped line.
                    if (mySizeConstrain > 0) 
                    {
                        // Subtracting 6 matches the width padding GetSize adds, so the wrapped
                        // text plus padding fits within the limit.
                        richTextBlock = RichTextBlockFormatter.Format(item, mySizeConstrain - 6, hdc);
                    }
                    else 
                    {
                        richTextBlock = new RichTextBlock(new RichTextBlockParameters(1));
                        richTextBlock.AddLine(item);
					}

                    views.Add(richTextBlock);
                }
            } 
            finally 
            {
                g.ReleaseHdc(hdc);
            }
                        
            myViewItems = (RichTextBlock[]) views.ToArray(typeof (RichTextBlock));

            myViewItemsUpToDate = true;
        }

    }
}
