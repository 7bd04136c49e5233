using JetBrains.dotTrace.SnapshotManagement;
using JetBrains.dotTrace.SnapShotTree;
using JetBrains.dotTrace.Utils;
using JetBrains.MelbeTra.Shell.Progress;

namespace JetBrains.dotTrace.Components.FilterManagement
{
  /// <summary>
  /// The filter of the current snapshot: functions whose class matches a hide pattern ("System.*") are filtered out
  /// unless a show pattern matches them too. Until one is set, nothing is hidden.
  /// </summary>
  public class FilterManager
  {
    private static readonly FilterManager ourInstance = new FilterManager();
    private ISnapshotNodeFilter myFilter;
    private SnapShotNode myFilterRoot;

    public static FilterManager Instance
    {
      get { return ourInstance; }
    }

    public ISnapshotNodeFilter SnapshotNodeFilter
    {
      get
      {
        SnapShotNode root = CurrentRoot;
        if (root != null && root != myFilterRoot)
        {
          myFilter = CreateFilter(root, new string[0], new string[0], NullProgressIndicator.INSTANCE);
          myFilterRoot = root;
        }
        return myFilter;
      }
    }

    /// <summary>
    /// Sets the patterns of the current snapshot's filter and brings the views up to date.
    /// </summary>
    public void SetTemporaryFilter(string[] show, string[] hide)
    {
      ProfilerProgressWindow window = new ProfilerProgressWindow(true);
      window.ExecuteTaskNonCancelable(delegate(IProgressIndicator progress)
        {
          SnapShotNode root = CurrentRoot;
          myFilter = CreateFilter(root, show, hide, new SubProgressIndicator(progress, 50));
          myFilterRoot = root;
          FilterChangedEventHelper.RaiseFilterChanged(myFilter, new SubProgressIndicator(progress, 50));
          return null;
        }, "Applying filter...");
    }

    private static SnapShotNode CurrentRoot
    {
      get
      {
        SnapShotTree.UniversalSnapShotFile.UniversalSnapShotFile snapshot = SnapshotManager.Instance.CurrentSnapshot;
        return snapshot == null ? null : snapshot.RootNode;
      }
    }

    private static ISnapshotNodeFilter CreateFilter(SnapShotNode root, string[] show, string[] hide, IProgressIndicator progress)
    {
      return new SnapShotNodeFilter(root, Patterns(show), Patterns(hide), progress);
    }

    private static INodePattern[] Patterns(string[] patterns)
    {
      INodePattern[] result = new INodePattern[patterns.Length];
      for (int i = 0; i < patterns.Length; i++)
        result[i] = new NameNodePattern(patterns[i].Split('.'));
      return result;
    }
  }
}
