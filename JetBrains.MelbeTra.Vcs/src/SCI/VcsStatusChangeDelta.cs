/*
 * Marks one project item whose version-control status changed. Equality and hashing follow the
 * item. Two deltas for the same item are equal, and so are two deltas with a null item, which hash
 * to 0.
 */
using System;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.ProjectModel;

namespace JetBrains.MelbeTra.Vcs.SCI
{
  /// <summary>
  /// if ProjectItem == null => whole tree is dirty
  /// </summary>
  public class VcsStatusChangeDelta
  {
    IProjectItem myProjectItem;
    
    public IProjectItem ProjectItem
    {
      get
      {
        return myProjectItem;
      }
    }

    public VcsStatusChangeDelta(IProjectItem projectItem)
    {
      myProjectItem = projectItem;
    }

    public override bool Equals(Object obj)
    {
      VcsStatusChangeDelta lhs = obj as VcsStatusChangeDelta;
      if (lhs == null)
        return false;
      
      // Object.Equals handles a null item on either side before it calls the item's own Equals.
      return Object.Equals(myProjectItem, lhs.myProjectItem);
    }
    
    public override int GetHashCode()
    {
      return myProjectItem == null ? 0 : myProjectItem.GetHashCode();
    }
  }
}
