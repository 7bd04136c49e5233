/*
 * Implements a caption control that draws an optional image in a square at its left, followed by
 * text, over a transparent background. CaptionImage and CaptionText hold the content and draw it.
 * Setting Text or Image repaints and recomputes DesiredSize. Paint exceptions are logged instead
 * of propagating.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using JetBrains.MelbeTra.CommonControls ;
using JetBrains.UI.Interop ;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.TabControl
{
	public class TabCaptionWithImage : ControlWithDesiredSize, ITabCaption, IPreferredSize
	{

        protected ITabPage		 myTabPage = null;
        protected CaptionImage myImage = null;
        protected CaptionText	 myText = null;
        
        public TabCaptionWithImage(ITabPage tabPage, Image image, string text, bool isHorizontal)
		{
			myTabPage = tabPage;
			myImage = new CaptionImage(image, this);
            myText = new CaptionText(text, this, isHorizontal);

            SetStyle(ControlStyles.ResizeRedraw, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.Selectable, true);
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            
			BackColor = Color.Transparent;
			CalculateDesiredSize();
		}
		
		// ITabCaption Member
        public virtual Control Control { get { return this; } }

        public virtual Color TransparencyKey { get { return Color.Beige; } }
        
        public override string Text
        {
            get { return myText.Text; }
            set
            {
                myText.Text = value;
                Invalidate ();
                CalculateDesiredSize ();
            }
        }
		
        public virtual Image Image
        {
            set
            {
                myImage.Image = value;
                Invalidate ();
                CalculateDesiredSize ();
            }
        }

        public override Font Font
        {
            get
            {
                return base.Font;
            }
            set
            {
                base.Font = value;
                // Passes the font to the text helper that measures and draws the text.
                myText.Font = value;
            }
        }

        // IPreferredSize Member
        public override Size CalculateDesiredSize()
        {
            Size result = myText.CalculateDesiredSize();
            // Adds a square of text height for the image: 50x16 text with an image gives 66x16.
            if (myImage.HasImage)
                result.Width += result.Height;
            return (DesiredSize = result);
        }

		#region Overrides

		protected override void OnPaint(PaintEventArgs e)
		{
		    try
		    {
		        Graphics g = e.Graphics;
                int widht = 0;
                if ( myImage.HasImage )
                {
                    // Draws the image as a square with side equal to the control's height, and the
                    // text fills the rest. At height 16 the image takes (0,0,16,16) and the text
                    // starts at x = 16.
                    widht = Height;
                    myImage.Draw ( g,  new Rectangle(0, 0, widht, widht));
                }
                myText.Rectangle = new Rectangle(widht, 0, Width - widht, Height);
		        myText.Draw(g);
		    } catch(Exception ex)
		    {
		        Logger.LogMessage(LoggingLevel.ERROR, "Exception in paint");
		        Logger.LogExceptionSilently(ex);
		    }
		}
		#endregion
	}
}
