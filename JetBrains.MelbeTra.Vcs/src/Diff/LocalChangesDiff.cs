using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.UI;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Vcs.SCI;

namespace JetBrains.MelbeTra.Vcs.Diff
{
  /// <summary>
  /// The local changes of a file: its text as last updated from the repository beside its text now.
  /// </summary>
  internal sealed class LocalChangesDiff
  {
    private LocalChangesDiff()
    {
    }

    public static void Show(ISolution solution, IVcsProvider provider, FileSystemPath path)
    {
      IDocument repositoryDocument = DocumentFactory.Instance.CreateDocumentFromText(provider.HistoryProvider.GetLastUpdatedText(path));
      IProjectItem item = solution.FindProjectItem(path.FullPath);
      IDocument localDocument = item != null
        ? DocumentManager.GetInstance(solution).GetDocument(item)
        : DocumentFactory.Instance.CreateDocumentFromFile(path.FullPath);
      WindowUtil.ShowDialog(new VisualDiffForm(repositoryDocument, "Repository: " + path.Name, localDocument, "Local: " + path.Name));
    }
  }
}
