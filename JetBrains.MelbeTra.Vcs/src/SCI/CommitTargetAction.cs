/*
 * Callback that runs a commit-target action on one file-system path.
 */
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Vcs.SCI
{
  public delegate void CommitTargetAction(FileSystemPath path);
}
