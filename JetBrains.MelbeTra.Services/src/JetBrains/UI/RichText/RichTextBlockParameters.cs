namespace JetBrains.UI.RichText
{
  /// <summary>
  /// Layout of a rich text block: the spacing in pixels between its lines.
  /// </summary>
  public class RichTextBlockParameters
  {
    private int myLineSpacing;

    public RichTextBlockParameters() : this(0)
    {
    }

    public RichTextBlockParameters(int lineSpacing)
    {
      myLineSpacing = lineSpacing;
    }

    public int LineSpacing
    {
      get { return myLineSpacing; }
    }
  }
}
