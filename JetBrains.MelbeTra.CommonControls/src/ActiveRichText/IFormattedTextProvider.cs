/*
 * Supplies a FormattedText through a getter only, so callers cannot replace it.
 */
namespace JetBrains.MelbeTra.CommonControls.ActiveRichText
{
  public interface IFormattedTextProvider
  {
    FormattedText FormattedText { get; }
  }
}
