/*
 * Declares signature search on a tree. A progress task performs the search; callers then step
 * through the found nodes or clear them.
 */
using JetBrains.dotTrace.SnapShotTree;
using JetBrains.MelbeTra.Shell.Progress;

namespace JetBrains.dotTrace.Controls.TreeViewWithFindModel
{
  public interface IFindProvider
  {
    TaskWithProgress GetFindBySignatureTask(FunctionSignature signature);
    bool CanGotoNextFindedNode();
    bool CanGotoPreviousFindedNode();
    void GotoNextFindedNode();
    void GotoPreviousFindedNode();
    void ClearFoundNodes();
  }
}
