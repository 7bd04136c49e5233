/*
 * Kinds of changed segment a diff reports: added, deleted or modified.
 */
namespace JetBrains.MelbeTra.Vcs.Diff
{
  internal enum DiffSegmentType
  {
    ADDED,
    DELETED,
    MODIFIED,
  }
}
