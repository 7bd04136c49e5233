using System;
using System.Xml;

namespace JetBrains.MelbeTra.OptionPages.CodeStyle.Impl
{
  /// <summary>
  /// The sample text of a code style page and the kind of code it is (its Preview element in the
  /// page's data: the text, and the kind in its "type" attribute), which tells the preview how to
  /// parse it.
  /// </summary>
  public class CodeStylePreviewData
  {
    public enum PreviewParseType
    {
      MEMBER,
      EXPRESSION,
      STMT
    }

    private readonly string myText;
    private readonly PreviewParseType myParseType;

    public CodeStylePreviewData(XmlElement preview)
    {
      myText = preview.InnerText;
      myParseType = (PreviewParseType) Enum.Parse(typeof (PreviewParseType), preview.GetAttribute("type"));
    }

    public string Text
    {
      get { return myText; }
    }

    public PreviewParseType ParseType
    {
      get { return myParseType; }
    }
  }
}
