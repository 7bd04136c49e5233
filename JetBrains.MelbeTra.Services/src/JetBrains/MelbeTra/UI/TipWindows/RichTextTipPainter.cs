/*
 * Draws one rich-text block on a filled background inside horizontal and vertical borders, and
 * measures the size this needs. Setting RichText or RichTextBlock raises SizeChanged and
 * Invalidated, so the tip window measures and repaints again; changing BackgroundColor raises only
 * Invalidated. Before measuring or drawing, the source block is laid out into a formatted block,
 * wrapped to the width limit when ConstrainToWidth has set a positive one.
 */
using System;
using JetBrains.UI.RichText;
using System.Drawing;

namespace JetBrains.MelbeTra.UI.TipWindows
{
    public class RichTextTipPainter : ITipPainter {

        /// <summary>
        /// Default border width in pixels on each side.
        /// </summary>
        public  const int PADDING = 3;
        private RichTextBlock myRichTextBlock;
        private RichTextBlock myFormattedRichTextBlock;
        /// <summary>
        /// -1 means no limit; only positive values cause wrapping in CreateViewItem.
        /// </summary>
        private int mySizeConstrain = -1;
        private bool myViewItemsUpToDate;

        static private SolidBrush ourDefaultBrush = new SolidBrush(SystemColors.Info);

        /// <summary>
        /// Every instance starts with the one static brush; the BackgroundColor setter changes this
        /// brush's Color in place rather than replacing the brush.
        /// </summary>
        private SolidBrush myBackgroundBrush = ourDefaultBrush;
        private int myHBorderWidth = RichTextTipPainter.PADDING;
        private int myVBorderWidth = RichTextTipPainter.PADDING;

        public int HBorderWidth
        {
            get 
            {
                return myHBorderWidth;
            }
            set 
            {
                myHBorderWidth = value;
            }
        }
        
        public int VBorderWidth
        {
            get 
            {
                return myVBorderWidth;
            }
            set 
            {
                myVBorderWidth = value;
            }
        }
        
        public RichTextBlock RichTextBlock
        {
            get 
            {
                return myRichTextBlock;
            }
            set 
            {
                myRichTextBlock = value;
                InvokeSizeChanged();
                InvokeInvalidated();
            }
        }
    
        /// <summary>
        /// The getter returns the first line, or null when the block has no lines; the setter
        /// replaces the whole block with one that holds just the given line.
        /// </summary>
        public RichText RichText 
        {
            get 
            {
                if (myRichTextBlock.Lines.Length == 0) 
                {
                    return null;
                }             
                else
                {
                    return myRichTextBlock.Lines[0];
                }
            }
            
            set 
            {
                myRichTextBlock = new RichTextBlock(new RichTextBlockParameters(0));
                myRichTextBlock.AddLine(value);

                InvokeSizeChanged();
                InvokeInvalidated();
			}
		}

        public Color BackgroundColor
        {
            get 
            {
                return myBackgroundBrush.Color;
            }

            set 
            {
                myBackgroundBrush.Color = value;
                InvokeInvalidated();
            }
        }
        
        /// <summary>
        /// The whole rect is filled first, then shrunk by the borders. Example: a 100×40 rect with
        /// borders of 3 leaves a text area at (3,3) sized 94×34.
        /// </summary>
        public void DrawTip(Graphics g, Rectangle rect)
        {
            if (!myViewItemsUpToDate) 
            {
                CreateViewItem(g);
            }

            g.FillRectangle(myBackgroundBrush, rect);
            rect.X += myHBorderWidth;
            rect.Y += myVBorderWidth;
            rect.Width -= myHBorderWidth * 2;
            rect.Height -= myVBorderWidth * 2;

            IntPtr hdc = g.GetHdc();
            try 
            {
                myFormattedRichTextBlock.Draw(hdc, rect);
			}
            finally 
            {
                g.ReleaseHdc(hdc);
            }
        }

        /// <summary>
        /// Mirrors DrawTip: the formatted text size plus both borders on each axis, so 94×34 of
        /// text gives 100×40.
        /// </summary>
        public Size GetSize(Graphics g) 
        {
            if (!myViewItemsUpToDate) 
            {
                CreateViewItem(g);
            }
            
            
            IntPtr hdc = g.GetHdc();

            Size result;
            try 
            {
                // ToSize drops the fractional part of the measured size.
                result = myFormattedRichTextBlock.GetSize(hdc).ToSize();
            }
            finally 
            {
                g.ReleaseHdc(hdc);
            }

            result.Width += myHBorderWidth*2;
            result.Height += myVBorderWidth*2;
            
            return result;
        }

        /// <summary>
        /// Only records the limit and marks the layout stale; no SizeChanged is raised, so callers
        /// must measure again themselves.
        /// </summary>
        public void ConstrainToWidth(int width) 
        {
            mySizeConstrain = width;

            myViewItemsUpToDate = false;
        }

        public event System.EventHandler SizeChanged;

        public event System.EventHandler Invalidated;

        private void InvokeSizeChanged() 
        {
            if (SizeChanged != null) 
            {
                SizeChanged(this, System.EventArgs.Empty);
            }
        }
    
        private void InvokeInvalidated() 
        {
            if (Invalidated != null) 
            {
                Invalidated(this, System.EventArgs.Empty);
            }
        }

        /// <summary>
        /// A positive limit wraps the source block to that width; otherwise the source lines are
        /// added unchanged to a new block.
        /// </summary>
        private void CreateViewItem(Graphics g) 
        {
            if (mySizeConstrain > 0) {
                IntPtr hdc = g.GetHdc();
                try {
                    myFormattedRichTextBlock = RichTextBlockFormatter.Format(myRichTextBlock, mySizeConstrain, hdc);
                } finally {
                    g.ReleaseHdc(hdc);
                }
			} 
            else 
            {
				myFormattedRichTextBlock = new RichTextBlock(new RichTextBlockParameters(1));
				myFormattedRichTextBlock.AddLines(myRichTextBlock);
			}
        }
    }
}
