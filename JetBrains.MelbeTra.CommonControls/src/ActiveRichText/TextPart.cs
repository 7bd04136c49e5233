/*
 * One run of text with its font, colors and optional anchor. A color is either a color name or "@"
 * followed by a color scheme name. Only the five-argument constructor sets an anchor; otherwise
 * Anchor is null and the part is not clickable.
 */
namespace JetBrains.MelbeTra.CommonControls.ActiveRichText
{
	public class TextPart
	{
    private FontInfo myFontInfo;
    private string myForeColor;
    private string myBackColor;
    private string myText;
    private string myAnchor;

    public string Text {get {return myText;}}

    public FontInfo FontInfo {get { return myFontInfo;}}
    public string ForeColor {get {return myForeColor;}}
    public string BackColor {get { return myBackColor; }}
    public string Anchor { get { return myAnchor; }}

    public TextPart(FontInfo fontInfo, string foreColor, string backColor, string text, string anchor)
    {
      myFontInfo = fontInfo;
      myForeColor = foreColor;
      myBackColor = backColor;
      myText = text;
      myAnchor = anchor;
    }

    public TextPart(FontInfo fontInfo, string foreColor, string backColor, string text)
    {
      myFontInfo = fontInfo;
      myForeColor = foreColor;
      myBackColor = backColor;
      myText = text;
    }
	}
}
