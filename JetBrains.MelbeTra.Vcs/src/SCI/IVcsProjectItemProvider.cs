/*
 * These operations take project items rather than paths. EnsureWritable works on a batch and
 * returns a bool, while the rest act on a single item.
 */
using JetBrains.MelbeTra.ProjectModel;

namespace JetBrains.MelbeTra.Vcs.SCI
{
  ///<summary>
  /// Provides SCI functionality for IProjectItems
  ///</summary>
  public interface IVcsProjectItemProvider
  {
    bool EnsureWritable(IProjectItem[] items);
    VcsItemStatus GetStatus(IProjectItem item);
    void CheckIn(IProjectItem item, string comment);
    void CheckOut(IProjectItem item);
    void Add(IProjectItem item);
    void Remove(IProjectItem item);
  }
}
