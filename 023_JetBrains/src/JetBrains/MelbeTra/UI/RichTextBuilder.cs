using System.Drawing;
using JetBrains.UI.RichText;

namespace JetBrains.MelbeTra.UI
{
  /// <summary>
  /// Rich texts made the same way in every list: an entity's name followed by where it is, in grey.
  /// </summary>
  public sealed class RichTextBuilder
  {
    private RichTextBuilder()
    {
    }

    public static RichText EntityWithLocation(string entity, string location)
    {
      RichText text = new RichText(entity, new RichTextParameters());
      if (location != null && location.Length > 0)
        text.Append(" (" + location + ")", new TextStyle(FontStyle.Regular, Color.Gray));
      return text;
    }
  }
}
