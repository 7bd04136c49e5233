/*
 * Holds range highlighters. They can be added with or without a key, from a range and kind or from
 * highlight info. A key groups highlighters so that they can be fetched or removed together, while
 * a single one can be removed on its own.
 */
using JetBrains.MelbeTra.CodeInsight;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Editor
{
	public interface IHighlightModel
	{
		IRangeHighlighter AddHighlighter(Key key, TextRange range, HighlightInfoType type, 
			RangeHighlighterWrapper rangeHighlighterWrapper);

		IRangeHighlighter AddHighlighter(Key key, TextRange range, HighlightInfoType type);
		IRangeHighlighter AddHighlighter(TextRange range, HighlightInfoType type);
		IRangeHighlighter AddHighlighter(IHighlightInfo info);

		void RemoveHighlighters(Key key);
		void RemoveHighlighter(IRangeHighlighter highlighter);

		IRangeHighlighter[] GetAllHighlighters();
		IRangeHighlighter[] GetHighlighters(Key key);		
	}
}
