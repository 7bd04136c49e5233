/*
 * Holds the layout of one tab page: a position and a size-reduced flag that callers set, and a
 * size that callers may set or that SetPreferredSize computes. SetPreferredSize measures the
 * page's rich text and images with the given Graphics and stores the sum in Size. Rectangle
 * combines the current Point and Size.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace JetBrains.MelbeTra.CommonControls
{
  internal class MeasuredPage
  {
    private Point myPoint;
    private Size mySize;
    private TabStripPage myPage;
    private bool mySizeReduced;

    public MeasuredPage(TabStripPage page)
    {
      myPage = page;
    }

    public Point Point
    {
      get { return myPoint; }
      set { myPoint = value; }
    }

    public Size Size
    {
      get { return mySize; }
      set { mySize = value; }
    }

    public bool SizeReduced
    {
      get { return mySizeReduced; }
      set { mySizeReduced = value; }
    }

    public TabStripPage Page
    {
      get { return myPage; }
    }

    public Rectangle Rectangle
    {
      get { return new Rectangle(myPoint, mySize); }
    }

    public void SetPreferredSize(Graphics g, Padding padding, int rightImageSize, bool boldify)
    {
      if (g == null)
        throw new ArgumentNullException("g");
      
      int imagesHeight = 0;
      int imagesWidth = 0;
      foreach (PresentableItemImage image in myPage.Images)
      {
        Size imageSize = image.Image.Size;
        imagesWidth += imageSize.Width;
        imagesHeight = Math.Max(imagesHeight, imageSize.Height);
      }

      JetBrains.UI.RichText.RichText richText = myPage.RichText;

      // Bold is applied to the whole text, from 0 to Length, of the clone, not of myPage.RichText.
      if (boldify)
      {
        richText = richText.Clone();
        richText.SetStyle(FontStyle.Bold, 0, richText.Length);
      }
      // Size.Ceiling rounds each measured dimension up, so 49.2x12.6 becomes 50x13.
      Size textSize = Size.Ceiling(richText.GetSize(g));
      // Images sit side by side: widths add, the taller of text and images sets the height. Example: text 50x13,
      // images 16x16 and 16x16, padding 4 all round, right image 10: 50+32+8+10=100 wide,
      // max(13,16)+8=24 high.
      mySize = new Size(textSize.Width + imagesWidth + padding.Horizontal + rightImageSize,
        Math.Max(textSize.Height, imagesHeight) + padding.Vertical);
    }
  }
}
