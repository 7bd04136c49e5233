/*
 * Maps an underlying range highlighter to the highlighter that wraps it.
 */
using JetBrains.MelbeTra.Editor.RangeMarkers.Impl;

namespace JetBrains.MelbeTra.Editor
{
	public delegate IRangeHighlighter RangeHighlighterWrapper(IRangeHighlighter underlyingHighlighter);
}
