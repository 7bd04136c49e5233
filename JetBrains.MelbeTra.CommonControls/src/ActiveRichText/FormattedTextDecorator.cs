/*
 * Builds new FormattedText by passing every part through an ITextDecorator, keeping the line
 * structure and leaving the source unchanged. Disable uses a decorator that removes bold and
 * underline and resets both colors to the scheme's foreground and background.
 */
using System;
using System.Drawing;

namespace JetBrains.MelbeTra.CommonControls.ActiveRichText
{
  public sealed class FormattedTextDecorator
  {
    public interface ITextDecorator
    {
      TextPart DecoratePart(TextPart textPart);
    }
    private class DisableDecorator : ITextDecorator
    {
      public TextPart DecoratePart(TextPart textPart)
      {
        // Works on a clone, so the source part's FontInfo keeps its style.
        FontInfo fontInfo = (FontInfo)textPart.FontInfo.Clone();
        fontInfo.FontStyle &= ~FontStyle.Underline;
        fontInfo.FontStyle &= ~FontStyle.Bold;

        // The four-argument constructor sets no anchor, so a disabled part cannot be clicked.
        return new TextPart(fontInfo, 
          "@ForeColor", 
          "@BackColor", 
          textPart.Text);

      }
    }
    private FormattedTextDecorator()
    {
    }

    public static FormattedText Disable(FormattedText text)
    {
      if (text == null)
        throw new ArgumentNullException("text");

      return Decorate(text, new DisableDecorator());
    }

    public static FormattedText Decorate(FormattedText text, ITextDecorator textDecorator)
    {
      if (text == null)
        throw new ArgumentNullException("text");
      if (textDecorator == null)
        throw new ArgumentNullException("textDecorator");

      // The output has one line per source line and one part per source part: 3 lines of 2 parts
      // give 3 lines of 2 decorated parts.
      TextLine[] lines = new TextLine[text.Lines.Length];
      for(int i = 0; i < text.Lines.Length; i++)
      {
        TextLine sourceLine = text.Lines[i];
        TextPart[] parts = new TextPart[sourceLine.Parts.Length];
        for (int j = 0; j < sourceLine.Parts.Length; j++)
        {
          TextPart sourcePart = sourceLine.Parts[j];
          parts[j] = textDecorator.DecoratePart(sourcePart);

        }
        lines[i] = new TextLine(parts);

      }

      return new FormattedText(lines);
    }
  }
}
