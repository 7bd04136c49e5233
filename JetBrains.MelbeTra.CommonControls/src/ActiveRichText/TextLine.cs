/*
 * One source line as an array of parts; it becomes at least one laid-out line.
 */
namespace JetBrains.MelbeTra.CommonControls.ActiveRichText
{
  public class TextLine
  {
    private TextPart[] myParts;

    public TextPart[] Parts
    {
      get { return myParts; }
    }

		public TextLine(TextPart[] parts)
		{
      myParts = parts;
    }
  }
}
