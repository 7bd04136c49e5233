using System;

namespace JetBrains.MelbeTra.Editor.RangeMarkers.Impl
{
	/// <summary>
	/// IRangeHighlighterDecorator implementation which shows the text of the line where the highlighter is.
	/// </summary>
	public class RightGutterLineTextDecorator : RangeHighlighterDecoratorBase
	{
		public RightGutterLineTextDecorator( IRangeHighlighter underlyingHighlighter ) : base(underlyingHighlighter)
		{
		}

		char[] ourWS = new char[] {' ', '\t'};

		public override string RightGutterText
		{
			get
			{
                // The gutter shows the text of the line holding the range start, without leading
                // spaces and tabs.
                int line = Document.GetCoordsByOffset( Range.StartOffset ).Line;
                return Document.GetLine( line ).TrimStart( ourWS );
			}
		}
	}
}
