using System.Collections.Generic;

namespace JetBrains.MelbeTra.Vcs.Diff.Impl
{
  /// <summary>
  /// The steps <see cref="LCS"/> takes, each linked to the step before it on its path. A step is a
  /// run of equal elements (possibly empty) whose last element pair is (x, y); whatever lies
  /// between two runs on a path is a change.
  /// </summary>
  public class LinkedDiffPaths
  {
    private readonly int myMaxX;
    private readonly int myMaxY;
    private readonly List<int> myLastX = new List<int>();
    private readonly List<int> myLastY = new List<int>();
    private readonly List<int> myDiagLength = new List<int>();
    private readonly List<int> myPrevKey = new List<int>();
    // The step that reached the last element pair, or -1 when no step did.
    private int myEndKey = -1;

    public LinkedDiffPaths(int maxX, int maxY)
    {
      myMaxX = maxX;
      myMaxY = maxY;
    }

    /// <summary>
    /// Records a step and returns its key; prevKey is the step before it on the path, -1 at the
    /// start. afterVertical tells which edit led into the run; the gaps between runs give the
    /// edits back, so it is not kept.
    /// </summary>
    public int EncodeStep(int x, int y, int diagLength, bool afterVertical, int prevKey)
    {
      int key = myLastX.Count;
      myLastX.Add(x);
      myLastY.Add(y);
      myDiagLength.Add(diagLength);
      myPrevKey.Add(prevKey);
      if (x == myMaxX - 1 && y == myMaxY - 1)
        myEndKey = key;
      return key;
    }

    /// <summary>
    /// Hands the path that reached the end to the builder, from the end backwards: each run of equal
    /// elements and each change between them.
    /// </summary>
    public void DecodePath(IDiffBuilder builder)
    {
      int x = myMaxX;
      int y = myMaxY;
      for (int key = myEndKey; key != -1; key = myPrevKey[key])
      {
        int length = myDiagLength[key];
        if (length == 0)
          continue;
        int endX = myLastX[key] + 1;
        int endY = myLastY[key] + 1;
        if (x > endX || y > endY)
          builder.AddChange(x - endX, y - endY);
        builder.AddEqual(length);
        x = endX - length;
        y = endY - length;
      }
      if (x > 0 || y > 0)
        builder.AddChange(x, y);
    }
  }
}
