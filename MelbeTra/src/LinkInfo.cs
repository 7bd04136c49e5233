/*
 * Immutable link record. It pairs a span of the raw trace text and the text to show for it with
 * the project file and the 1-based line and column that the link opens.
 */
using JetBrains.MelbeTra.ProjectModel;

namespace MelbeTra
{
	public class LinkInfo
	{
		/// <summary>
		/// Offsets index the raw trace text; the end offset is exclusive.
		/// </summary>
		public readonly int LinkStartOffset;
		public readonly int LinkEndOffset;
		public readonly string LinkText;

		public readonly IProjectItem TargetFile;
		public readonly int TargetLine;
		public readonly int TargetColumn;

		public LinkInfo(int linkStartOffset, int linkEndOffset, string linkText, IProjectItem targetFile, int targetLine, int targetColumn)
		{
			LinkStartOffset = linkStartOffset;
			LinkEndOffset = linkEndOffset;
			LinkText = linkText;
			TargetFile = targetFile;
			TargetLine = targetLine;
			TargetColumn = targetColumn;
		}
	}
}
