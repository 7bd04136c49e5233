/*
 * Lays out and paints FormattedText, and tells which anchor lies under a point. The layout is
 * cached in a TextMarkup. Setting the content or the default font drops it, and it is rebuilt
 * whenever the requested size differs from the last one. Paint lays out to the clip rectangle
 * size, while CalculateHeight lays out to a width with unbounded height. Hit testing uses
 * whichever markup was built last, together with the origin of the last Paint.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using JetBrains.MelbeTra.UI.Fonts;

namespace JetBrains.MelbeTra.CommonControls.ActiveRichText.Impl
{
	public class ActiveText : IActiveText
	{
    #region Fields
    
    private FormattedText myContent;
    private TextMarkup myMarkup;
    /// <summary>
    /// Origin of the last painted rectangle, subtracted from mouse points to get markup
    /// coordinates.
    /// </summary>
    private Point myClipOffset;
    private Font myDefaultFont;
    private IColorScheme myColorScheme = DefaultColorScheme.Instance;
    private Point myLastMousePoint = Point.Empty;

    #endregion Fields

    #region PROPERTIES
    ///<summary>
    ///<seealso cref="IActiveText.DefaultFont"/>
    ///</summary>
    public Font DefaultFont
    {
      get 
      {
        if (myDefaultFont == null)
        {
          myDefaultFont = FontsManager.Instance.DialogFont;
        }

        return myDefaultFont;
      }
      set
      {
        myDefaultFont = value;
        // Dropping the markup makes the next layout use the new font.
        myMarkup = null;
      }
    }
    public IColorScheme ColorScheme
    {
      get {return myColorScheme;}
      set {myColorScheme = value;}
    }

    public FormattedText Content
    {
      get {return myContent;}
      set
      {
        myContent = value;
        myMarkup = null;
      }
    }
    #endregion PROPERTIES

    #region PAINTING ------------------------------------------------------
    public void Paint(PaintEventArgs paintEventArgs)
    {
      if (paintEventArgs == null)
        throw new ArgumentNullException("paintEventArgs");

      Graphics g = paintEventArgs.Graphics;
      if (g == null)
        throw new ArgumentException("paintEventArgs.Graphics != null");
      
      // GetAnchorPart needs this origin to convert points. For example, after painting at (2,3),
      // the point (12,13) is looked up as (10,10).
      myClipOffset = paintEventArgs.ClipRectangle.Location;
      BuildMarkup(paintEventArgs.ClipRectangle.Size, g);
      if (myMarkup == null)
        return;

      float y = paintEventArgs.ClipRectangle.Top;
      foreach (TextMarkup.MarkedLine line in myMarkup.Lines)
      {
        float x = paintEventArgs.ClipRectangle.Left;
        foreach (TextMarkup.MarkedPart part in line.Parts)
        {
          TextPart textPart = part.TextPart;

          using (Brush foreBrush = new SolidBrush(GetColor(textPart.ForeColor)))
          using (Brush backBrush = new SolidBrush(GetColor(textPart.BackColor)))
          {
            float currentX = x;
            // The background spans the width measured at layout time. Letters advance by the same
            // cached per-character widths, so they end exactly where the background ends.
            paintEventArgs.Graphics.FillRectangle(
              backBrush,
              x, y, part.Width, line.Height);

            // print part's letters one by one to fix anti-aliasing bug 
            string partTextToPrint = part.Text;
            int charCount = partTextToPrint.Length;
            for (int i = 0; i < charCount; i++)
            {
              char ch = partTextToPrint[i];
              SizeF partSize = part.Font.GetCharacterSize(ch);
              paintEventArgs.Graphics.DrawString(new string(ch, 1),
                part.Font.Font, foreBrush, x, y);
              x += partSize.Width;
            }

            // draw underline
            if ((textPart.FontInfo.FontStyle & FontStyle.Underline) != 0)
            {
              using (Pen pen = new Pen(foreBrush))
              {
                paintEventArgs.Graphics.DrawLine(
                  pen, 
                  currentX, 
                  y + line.Height - 1,
                  x,
                  y + line.Height - 1);
              }
            }
          }
        }

        y += line.Height;
      }
    }

    private Color GetColor(string colorName)
    {
      // A plain name goes to Color.FromName. "@Name" asks the color scheme for Name, so
      // "@LinkColor" asks for LinkColor. A bare "@" gives black.
      if (!colorName.StartsWith("@"))
      {
        return Color.FromName(colorName);
      }

      if (colorName.Length > 1) // real color name
      {
        return myColorScheme.GetColor(colorName.Substring(1));
      }

      return Color.Black;
    }
    #endregion PAINTING

    #region INFO ----------------------------------------------------------
    private TextPart GetAnchorPart(Point point)
    {
      TextPart anchorTextPart = null;

      // The point (0,0) gives no anchor, and neither does a missing markup.
      if (point != Point.Empty && myMarkup != null)
      {
        TextMarkup.MarkedPart part = myMarkup.FindPartAt(point - new Size(myClipOffset));
        if (part != null)
        {
          if (part.TextPart.Anchor != null)
          {
            anchorTextPart = part.TextPart;
          }
        }
      }

      return anchorTextPart;
    }

    #endregion INFO
    public int CalculateHeight(Graphics graphics, int width)
    {
      // The height is int.MaxValue so that only the width causes wrapping. The new markup replaces
      // the one built by Paint, so the next Paint at a different size rebuilds it.
      BuildMarkup(new Size(width, int.MaxValue), graphics);
      if (myMarkup == null)
        return 0;

      // The height is truncated: 31.7 becomes 31.
      return (int)myMarkup.Height;
    }

    public void NotifyMouseMove(MouseEventArgs mouseEventArgs)
    {
      myLastMousePoint = new Point(mouseEventArgs.X, mouseEventArgs.Y);
    }

    public string GetAnchor(Point point)
    {
      TextPart part = GetAnchorPart(point);
      if (part == null)
        return null;

      return part.Anchor;
    }

		#region IMPLEMENTATION-------------------------------------------------
    private void BuildMarkup(Size size, Graphics graphics)
    {
      if (myContent != null)
      {
        // The markup is rebuilt only when it was cleared or the size changed. With null content
        // nothing is built, so Paint draws nothing and CalculateHeight returns 0.
        if (myMarkup == null || myMarkup.Size != size)
        {
          myMarkup = new TextMarkup(myContent, graphics, size, myDefaultFont);
        }
      }
    }

    
    #endregion IMPLEMENTATION
	}
}
