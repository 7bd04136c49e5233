/*
 * Holds one image shown beside an item's text, with a tooltip, a left or right placement and a
 * free tag object the renderer never reads. The image must be non-null at construction, while the
 * setters store whatever they are given.
 */
using System;
using System.Drawing;

namespace JetBrains.MelbeTra.CommonControls
{
  public class PresentableItemImage
  {
    private Image myImage;
    private string myToolTipText;
    private object myTag;
    private ImagePlacement myPlacement;

    public PresentableItemImage(Image image, string toolTipText)
      : this(image, toolTipText, ImagePlacement.LEFT)
    {
    }

    public PresentableItemImage(Image image)
        : this(image, null, ImagePlacement.LEFT)
    {
    }

    public PresentableItemImage(Image image, string toolTipText, ImagePlacement placement)
    {
      if (image == null)
        throw new ArgumentNullException("image");
      // Null becomes an empty tooltip only here; the ToolTipText setter keeps null as it is.
      if (toolTipText == null)
        toolTipText = "";
      myImage = image;
      myToolTipText = toolTipText;
      myPlacement = placement;
    }

    public Image Image
    {
      get { return myImage; }
      set { myImage = value; }
    }

    public string ToolTipText
    {
      get { return myToolTipText; }
      set { myToolTipText = value; }
    }

    public ImagePlacement Placement
    {
      get { return myPlacement; }
      set { myPlacement = value; }
    }

    public object Tag
    {
      get { return myTag; }
      set { myTag = value; }
    }
  }
}
