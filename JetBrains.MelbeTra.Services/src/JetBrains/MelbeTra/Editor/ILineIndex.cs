/*
 * Maps between offsets and line and column coordinates over a buffer, and is kept current by
 * passing it document changes through UpdateByChange.
 */
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Editor
{
	internal interface ILineIndex
	{
		DocumentCoords GetCoordsByOffset(int offset);
		int GetOffsetByCoords(DocumentCoords coords);
		int GetLineStartOffset(int lineNumber);
		int GetLineEndOffset(int lineNumber);
		int GetLineCount();
		void UpdateByChange(DocumentChangeEventArgs args);
		void SetBuffer(IBuffer buffer);
		string GetLine(int line);
	}
}
