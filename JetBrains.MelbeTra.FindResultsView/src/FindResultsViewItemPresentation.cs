/*
 * Holds the rich text and image that a find-results item hands to the view to draw one row.
 */
using System.Drawing;
using JetBrains.UI.RichText;


namespace JetBrains.MelbeTra.FindResultsView
{
  public class FindResultsViewItemPresentation
  {
    private RichText myText;
    private Image myImage;

    public RichText Text
    {
      get { return myText; }
    }

    public Image Image
    {
      get { return myImage; }
    }

    public FindResultsViewItemPresentation(RichText text, Image image)
    {
      myText = text;
      myImage = image;
    }
  }
}
