using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.TextControl.Markup
{
  /// <summary>
  /// A mark on a document's range that a markup model's highlighter draws: the id of the attributes
  /// it is drawn with and the tooltip it shows.
  /// </summary>
  public interface IHighlighting
  {
    DocumentRange Range { get; }

    string AttributeId { get; }

    string ToolTip { get; }
  }
}
