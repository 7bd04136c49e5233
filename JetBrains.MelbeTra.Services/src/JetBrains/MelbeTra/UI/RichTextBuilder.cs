using System.Drawing;
using JetBrains.UI.RichText;

namespace JetBrains.MelbeTra.UI
{
  /// <summary>
  /// The rich texts of the newer trees and lists.
  /// </summary>
  public sealed class RichTextBuilder
  {
    private static readonly TextStyle ourLocationStyle = new TextStyle(FontStyle.Regular, SystemColors.GrayText);

    private RichTextBuilder()
    {
    }

    /// <summary>
    /// "Square in Shapes": an entity, then where it is (if anywhere) in grey.
    /// </summary>
    public static RichText EntityWithLocation(string entity, string location)
    {
      RichText text = new RichText(entity, new RichTextParameters());
      if (location != null && location.Length > 0)
        text.Append(" " + location, ourLocationStyle);
      return text;
    }
  }
}
