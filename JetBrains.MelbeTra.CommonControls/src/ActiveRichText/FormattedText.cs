/*
 * Rich text as an array of lines of styled parts; the array is kept exactly as given.
 */
namespace JetBrains.MelbeTra.CommonControls.ActiveRichText
{
  public class FormattedText
  {
    private TextLine[] myLines;
    
    public TextLine[] Lines
    {
      get { return myLines; }
    }

    public FormattedText(TextLine[] lines)
    {
      myLines = lines;
    }
  }
}
