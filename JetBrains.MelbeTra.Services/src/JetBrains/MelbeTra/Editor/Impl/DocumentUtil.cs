using System.IO;

namespace JetBrains.MelbeTra.Editor.Impl
{
	/// <summary>
	/// Writes a document's text to a file, as the fixtures compare it with their gold files.
	/// </summary>
	public sealed class DocumentUtil
	{
		private DocumentUtil()
		{
		}

		public static void SaveDocumentToFile(IDocument document, string path)
		{
			using (StreamWriter writer = new StreamWriter(path, false))
				writer.Write(document.GetText());
		}
	}
}
