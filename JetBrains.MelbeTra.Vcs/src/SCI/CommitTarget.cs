using System;
using System.Drawing;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Vcs.SCI
{
  /// <summary>
  /// Description of a possible actions against version control.
  /// </summary>
  public struct CommitTargetActionDescription
  {
    public string Label;
    public Image Image;
    public CommitTargetAction Action;

    /// <summary>
    /// Label and image are used for presentation; Action identifies what to run.
    /// </summary>
    public CommitTargetActionDescription(string label, Image image, CommitTargetAction action)
    {
      Label = label;
      Image = image;
      Action = action;
    }
  }
  
  /// <summary>
  /// Description of a commit target within version control.
  /// </summary>
  public struct CommitTarget
  {
    public FileSystemPath Path;
    public VcsItemStatus Status;
    public CommitTargetActionDescription[] InlineActions;

    public CommitTarget(FileSystemPath path, VcsItemStatus status, CommitTargetActionDescription[] inlineActions)
    {
      Path = path;
      Status = status;
      InlineActions = inlineActions;
    }
  }
}
