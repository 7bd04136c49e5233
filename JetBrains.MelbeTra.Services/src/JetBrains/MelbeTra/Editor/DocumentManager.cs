using JetBrains.MelbeTra.ProjectModel;

namespace JetBrains.MelbeTra.Editor
{
  /// <summary>
  /// The documents of a solution's files, as the newer code asks for them: the shell's document
  /// manager (IDocumentManager) holds them, one for all solutions.
  /// </summary>
  public class DocumentManager
  {
    private static readonly DocumentManager ourInstance = new DocumentManager();

    private DocumentManager()
    {
    }

    public static DocumentManager GetInstance(ISolution solution)
    {
      return ourInstance;
    }

    public IDocument GetDocument(IProjectItem projectFile)
    {
      return Shell.Shell.Instance.DocumentManager.GetDocument(projectFile);
    }

    /// <summary>
    /// Null for a document of no project file.
    /// </summary>
    public IProjectFile GetProjectFile(IDocument document)
    {
      return document.ProjectItem as IProjectFile;
    }
  }
}
