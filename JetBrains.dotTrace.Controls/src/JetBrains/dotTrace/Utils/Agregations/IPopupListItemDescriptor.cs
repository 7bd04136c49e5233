using System.Drawing;
using JetBrains.UI.RichText;

namespace JetBrains.dotTrace.Utils.Agregations
{
  /// <summary>
  /// A row of a pick list: an image and a rich text.
  /// </summary>
  public interface IPopupListItemDescriptor
  {
    Image Image { get; }
    RichText PresentableText { get; }
  }
}
