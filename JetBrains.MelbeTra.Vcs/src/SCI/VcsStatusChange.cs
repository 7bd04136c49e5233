/*
 * Change record carrying an array of status deltas. The array is stored and returned exactly as
 * given, without copying.
 */
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.ProjectModel;

namespace JetBrains.MelbeTra.Vcs.SCI
{
  public class VcsStatusChange : IChange
  {
    VcsStatusChangeDelta[] myVcsStatusChangeDeltas;

    public VcsStatusChange(VcsStatusChangeDelta[] vcsStatusChangeDeltas)
    {
      myVcsStatusChangeDeltas = vcsStatusChangeDeltas;
    }

    public VcsStatusChangeDelta[] GetVcsStatusChangeDeltas()
    {
      return myVcsStatusChangeDeltas;
    }
  }
}
