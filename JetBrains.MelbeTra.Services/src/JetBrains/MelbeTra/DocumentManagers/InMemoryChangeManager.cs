using JetBrains.MelbeTra.Editor.Test;
using JetBrains.MelbeTra.Shell.VS;

namespace JetBrains.MelbeTra.DocumentManagers
{
  /// <summary>
  /// The documents' changes that are held in memory only. SaveAll writes them to their files
  /// (before a version control reads the files): in the add-in the host saves its documents, in the
  /// engine's own host each changed document is written.
  /// </summary>
  public class InMemoryChangeManager
  {
    private static readonly InMemoryChangeManager ourInstance = new InMemoryChangeManager();

    private InMemoryChangeManager()
    {
    }

    public static InMemoryChangeManager Instance
    {
      get { return ourInstance; }
    }

    public void SaveAll()
    {
      TestDocumentManager documents = Shell.Shell.Instance.DocumentManager as TestDocumentManager;
      if (documents != null)
        documents.SaveAll();
      else if (VSConnectivity.ApplicationObject != null)
        VSConnectivity.ApplicationObject.ExecuteCommand("File.SaveAll", "");
    }
  }
}
