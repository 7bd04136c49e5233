/*
 * Internal side of a highlighter that holds its settable key and can be invalidated.
 */
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Editor.RangeMarkers.Impl
{
	internal interface IRangeHighlighterImpl: IRangeHighlighter
	{
		Key Key { get; set; }
		void Invalidate();
	}
}
