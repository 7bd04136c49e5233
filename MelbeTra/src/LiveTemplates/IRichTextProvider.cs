/*
 * Declares a provider of a rich text block for a grid position.
 */
using JetBrains.UI.RichText;

namespace MelbeTra.LiveTemplates
{
  public interface IRichTextProvider
  {
    RichTextBlock GetText(SourceGrid2.Position position);
  }
}
