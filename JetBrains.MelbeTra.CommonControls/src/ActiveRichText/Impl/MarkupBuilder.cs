/*
 * Wraps FormattedText into marked lines no wider than a given width; all the work runs in the
 * constructor. Characters are measured one by one and appended to the pending part. When the next
 * character would pass the width, the part is cut after its last breakpoint character, the line is
 * closed, and the rest moves down. Each source line starts a new output line, and a part that
 * wraps becomes several marked parts.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;

namespace JetBrains.MelbeTra.CommonControls.ActiveRichText.Impl
{
	internal class MarkupBuilder
	{
		private readonly FormattedText myFormattedText;
		private readonly FontCache myCache;
		private readonly Size mySize;

    private float myX = 0;
    private float myY = 0;

    private ArrayList myLines = new ArrayList();
    private ArrayList myParts = new ArrayList();

    public TextMarkup.MarkedLine[] Lines
    {
      get {return (TextMarkup.MarkedLine[])myLines.ToArray(typeof(TextMarkup.MarkedLine));}
    }

    public MarkupBuilder(FormattedText formattedText, FontCache cache, Size size)
		{
      if (formattedText == null)
        throw new ArgumentNullException("formattedText");
      
      if (cache == null)
        throw new ArgumentNullException("cache");

      myFormattedText = formattedText;
      myCache = cache;
      mySize = size;

      BuildMarkup();
		}

    private void BuildMarkup()
    {
      foreach (TextLine line in myFormattedText.Lines)
      {
        ClearLine();

        foreach (TextPart part in line.Parts)
        {
          ClearPart();
          myPart = part;

          FontInfo fontInfo = part.FontInfo;
          myFont = myCache.GetFont(fontInfo);

          for(int i = 0; i < part.Text.Length; i++)
          {
            char c = part.Text[i];
            SizeF size = myFont.GetCharacterSize(c);
            float charWidth = size.Width;
            float charHeight = size.Height;

            // Example with width 100, 30-pixel letters and the part "ab cd". After "ab " the
            // pending width is 90 and the space is saved as a breakpoint. Adding "c" would reach
            // 120, so "ab " is committed, the line is closed, and "c" starts the next line at x =
            // 0.
            if (myX + myPartWidth + charWidth > mySize.Width)
            {
              CommitUntilBreakPoint();
              // If no breakpoint was saved but earlier parts are on the line, the line is closed
              // and all the pending text moves down. If nothing is on the line, the text stays and
              // can run past the width.
              if (myParts.Count > 0)
              {
                CommitLine();
              }
            }

            myPartText.Append(c, 1);
            myPartWidth += charWidth;
            // The line height is the tallest character added since the line was opened.
            myLineHeight = Math.Max(myLineHeight, charHeight);

            if (IsBreakpointChar(c))
            {
              SaveBreakState();
            }
          }

          CommitPart();
        }
        CommitLine();
      }
    }

    #region PART COMMITTING
    /// <summary>
    /// Lines break after these characters, which stay on the earlier line.
    /// </summary>
    private static bool IsBreakpointChar(char c)
    {
      return 
        c == ' ' ||
        c == '\t' ||
        c == '.' ||
        c == ',' ||
        c == ';';
    }

    private void SaveBreakState()
    {
      myPartTextUntilBreak = new StringBuilder(myPartText.ToString());
      myPartWidthUntilBreak = myPartWidth;
    }

    private bool CommitUntilBreakPoint()
    {
      if (myPartTextUntilBreak != null)
      {
        TextMarkup.MarkedPart markedPart = new TextMarkup.MarkedPart(
          myPart,
          myPartWidthUntilBreak,
          myFont,
          myPartTextUntilBreak.ToString()
          );
        
        myParts.Add(markedPart);
        myX += myPartWidthUntilBreak;

        // Only the text after the breakpoint stays pending, together with its remaining width.
        myPartText = new StringBuilder(myPartText.ToString(
          myPartTextUntilBreak.Length, 
          myPartText.Length - myPartTextUntilBreak.Length)); 
        myPartWidth -= myPartWidthUntilBreak;
        myPartTextUntilBreak = null;

        return true;
      }
      return false;
    }
    #endregion PART COMMITTING

    #region LINE COMMITTING
    private void ClearLine()
    {
      myX = 0;
      myLineHeight = 0;
    }

    private void CommitLine()
    {
      // An empty source line still yields a line, with no parts and height 0.
      TextMarkup.MarkedLine markedLine = new TextMarkup.MarkedLine(
        (TextMarkup.MarkedPart[])myParts.ToArray(typeof(TextMarkup.MarkedPart)),
        myLineHeight);

      myLines.Add(markedLine);
      myParts.Clear();

      myY += myLineHeight;

      ClearLine();
    }
    #endregion LINE COMMITTING

    #region INTERNAL VARIABLES
    private TextPart myPart = null;
    private float myLineHeight = 0;
    private float myPartWidth = 0;
    private float myPartWidthUntilBreak = 0;
    private StringBuilder myPartTextUntilBreak = null;
    private FontWrapper myFont = null;
    private StringBuilder myPartText = new StringBuilder(); 
    #endregion INTERNAL VARIABLES

    private void ClearPart()
    {
      myPartText = new StringBuilder();
      myPartTextUntilBreak = null;
      myPartWidth = 0;
    }

    private bool CommitPart()
    {
      // Empty pending text, as from an empty part or one cut exactly at its end, adds no part.
      if (myPartText.Length > 0)
      {
        TextMarkup.MarkedPart markedPart = new TextMarkup.MarkedPart(
          myPart,
          myPartWidth,
          myFont,
          myPartText.ToString()
          );

        myParts.Add(markedPart);
        myX += myPartWidth;

        ClearPart();
        return true;
      }
      return false;
    }
	}
}
