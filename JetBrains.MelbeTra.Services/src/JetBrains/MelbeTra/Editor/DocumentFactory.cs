/*
 * Provides one shared factory, created eagerly and reached through Instance, that builds
 * DocumentImpl documents from a string or from a file path. Both path overloads return null when
 * the file does not exist.
 */
using System.IO;
using JetBrains.MelbeTra.Editor.Impl;

namespace JetBrains.MelbeTra.Editor
{
  /// <summary>
  /// Factory for constructoin IDocument instances.
  /// </summary>
  public sealed class DocumentFactory
  {
    private static readonly DocumentFactory ourInstance = new DocumentFactory();

    private DocumentFactory()
    {
    }

    public static DocumentFactory Instance
    {
      get { return ourInstance; }
    }

    public IDocument CreateDocumentFromText(string text)
    {
      return new DocumentImpl(text);
    }

    public /* nullable */ IDocument CreateDocumentFromFile(string path)
    {
      if (!File.Exists(path))
        return null;

      return new DocumentImpl(new FileInfo(path));
    }

    public /* nullable */ IDocument CreateDocumentFromFile(JetBrains.MelbeTra.Util.FileSystemPath path)
    {
      // This overload passes the full path to the string overload, so it returns null in the same
      // cases.
      return CreateDocumentFromFile(path.FullPath);
    }
  }
}
