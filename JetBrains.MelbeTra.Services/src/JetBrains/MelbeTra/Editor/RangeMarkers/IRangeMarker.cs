/*
 * A document range that may become invalid, with settable left and right greedy flags, and a
 * provider of tip text for a marker.
 */
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Editor.RangeMarkers
{
	public interface IRangeMarker
	{
		TextRange Range { get; }
		IDocument Document { get; }
		bool IsValid { get; }
		bool IsGreedyToLeft { get; set; }
		bool IsGreedyToRight { get; set; }
	}

	public interface IRangeMarkerTipProvider
	{
		string GetTipText(IRangeMarker marker);
	}
}
