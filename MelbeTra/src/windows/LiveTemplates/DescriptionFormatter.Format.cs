using System.Collections;
using System.Drawing;
using System.Text;
using System.Text.RegularExpressions;
using JetBrains.MelbeTra.UI.Fonts;
using JetBrains.UI.RichText;
using TextRange = JetBrains.MelbeTra.Util.TextRange;

namespace MelbeTra.windows.LiveTemplates
{
  public partial class DescriptionFormatter
  {
    /// <summary>
    /// Builds the text from the macro's description: each placeholder {#n:text} shows its text,
    /// whose range is kept in Ranges with n as its parameter. While the format is active the
    /// ranges look like links (blue, underlined), as they can be clicked to set the parameter.
    /// </summary>
    private void Format()
    {
      string description = DescriptionString;
      StringBuilder text = new StringBuilder();
      ArrayList ranges = new ArrayList();
      ArrayList parameters = new ArrayList();
      int position = 0;
      foreach (Match match in VARIABLE_REGEX.Matches(description))
      {
        text.Append(description.Substring(position, match.Index - position));
        string label = match.Groups["text"].Value;
        ranges.Add(new TextRange(text.Length, text.Length + label.Length));
        parameters.Add(int.Parse(match.Groups["number"].Value));
        text.Append(label);
        position = match.Index + match.Length;
      }
      text.Append(description.Substring(position));

      myRichText = new RichText(text.ToString(), new RichTextParameters(FontsManager.Instance.TipFont, TextStyle.DefaultStyle));
      myRanges = (TextRange[]) ranges.ToArray(typeof (TextRange));
      myParameters = (int[]) parameters.ToArray(typeof (int));
      if (myFormatActive)
        foreach (TextRange range in myRanges)
          myRichText.SetStyle(new TextStyle(FontStyle.Underline, Color.Blue, Color.Transparent), range.StartOffset, range.Length);
    }
  }
}
