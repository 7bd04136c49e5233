/*
 * A range marker that also carries a highlight kind, tooltip text and right gutter text.
 */
using JetBrains.MelbeTra.Editor.RangeMarkers;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Editor
{

	public interface IRangeHighlighter: IRangeMarker, IUserDataHolder
	{
		HighlightInfoType HighlightInfoType { get; }
		string ToolTipText { get; }
		string RightGutterText { get; }
	}

}
