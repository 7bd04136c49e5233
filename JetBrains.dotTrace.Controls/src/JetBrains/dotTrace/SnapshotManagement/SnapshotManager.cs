using JetBrains.dotTrace.SnapShotTree;
using JetBrains.MelbeTra.Shell.Progress;
using SnapshotFile = JetBrains.dotTrace.SnapShotTree.UniversalSnapShotFile.UniversalSnapShotFile;

namespace JetBrains.dotTrace.SnapshotManagement
{
  /// <summary>
  /// The snapshot the profiler shows: opened from a .jbprof file through the snapshot reader, with the index of its
  /// nodes by signature.
  /// </summary>
  public class SnapshotManager
  {
    private static readonly SnapshotManager ourInstance = new SnapshotManager();
    private SnapshotFile myCurrentSnapshot;
    private SSNodeHelper mySSNodeHelper;

    public static SnapshotManager Instance
    {
      get { return ourInstance; }
    }

    public SnapshotFile CurrentSnapshot
    {
      get { return myCurrentSnapshot; }
    }

    /// <summary>
    /// The nodes of the current snapshot by signature.
    /// </summary>
    public SSNodeHelper SSNodeHelper
    {
      get { return mySSNodeHelper; }
    }

    /// <summary>
    /// Reads the file; when it cannot be read, the reader tells why in a message box and null is returned. A snapshot
    /// read becomes the current one when makeCurrent is set.
    /// </summary>
    public SnapshotFile OpenSnapShot(string path, bool makeCurrent, IProgressIndicator progress)
    {
      SnapshotFile snapshot = SnapshotFile.LoadWithProgressWindow(progress, path);
      if (snapshot != null && makeCurrent)
      {
        myCurrentSnapshot = snapshot;
        mySSNodeHelper = new SSNodeHelper(snapshot.RootNode, NullProgressIndicator.INSTANCE);
      }
      return snapshot;
    }
  }
}
