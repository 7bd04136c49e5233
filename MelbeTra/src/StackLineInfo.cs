/*
 * Mutable record filled by the parser for one frame; Column stays 1 when the trace gives none.
 */
namespace MelbeTra
{
	internal class StackLineInfo
	{
		public int Line;
		public string ClassName;
		public string FilePath;

		public int LinkStartOffset;
		public int LinkEndOffset;
		public string LinkText;

		public int Column = 1;
	}
}
