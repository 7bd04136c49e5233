/*
 * Finds a shortest edit script between two index sequences, comparing elements only through a
 * DiffComparer callback. LCS tries edit distance d = 0, 1, 2 and so on. For each diagonal k = x -
 * y it keeps the furthest x reached, and records each step's run of matches in LinkedDiffPaths,
 * linked to the step it came from. Diff.Calc then has the paths decoded into a FragmentBuilder.
 * That builder receives steps from the end backward and prepends each fragment, so the final list
 * runs forward.
 */
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Vcs.Diff.Impl
{
  public sealed class Diff 
  {
    Diff()
    {
    }

    public static DiffFragment[] Calc(int oldLength, int newLength, DiffComparer comparer)
    {
      FragmentBuilder builder = new FragmentBuilder(oldLength, newLength);
      LCS lcs = new LCS(oldLength, newLength, comparer);
      lcs.Run();
      lcs.Paths.DecodePath(builder);
      return builder.Fragments;
    }
  }

  /// <summary>
  /// Positions start at the ends of both sequences and only decrease. Each call covers the elements
  /// just before the current positions.
  /// </summary>
  internal class FragmentBuilder : IDiffBuilder
  {
    private int myPosOld;
    private int myPosNew;
    
    public DiffFragment[] Fragments
    {
      get
      {
        return (DiffFragment[])myFragments.ToArray(typeof(DiffFragment));
      }
    }

    System.Collections.ArrayList myFragments = new System.Collections.ArrayList();

    public FragmentBuilder(int lengthOld, int lengthNew)
    {
      myPosOld = lengthOld;
      myPosNew = lengthNew;
    }

    public void AddEqual(int length)
    {
      Logger.Assert(length > 0);
      myFragments.Insert(0, new DiffFragment(
        new TextRange(myPosOld - length, myPosOld),
        new TextRange(myPosNew - length, myPosNew),
        DiffFragmentType.EQUAL
         ));

      myPosOld -= length;
      myPosNew -= length;
      Logger.Assert(myPosOld >= 0 && myPosNew >= 0);
    }
    
    /// <summary>
    /// first is the old element count and second is the new one. Zero old elements means ADDED,
    /// zero new means DELETED, and otherwise MODIFIED. Example: at (10,8), AddChange(2,0) makes old
    /// [8,10) against an empty range at 8, as DELETED, and moves the positions to (8,8).
    /// </summary>
    public void AddChange(int first, int second)
    {
      Logger.Assert(first > 0 || second > 0);

      DiffFragmentType type;
      if (first == 0)
        type = DiffFragmentType.ADDED;
      else if (second == 0)
        type = DiffFragmentType.DELETED;
      else
        type = DiffFragmentType.MODIFIED;
      myFragments.Insert(0, new DiffFragment(
        new TextRange(myPosOld - first, myPosOld),
        new TextRange(myPosNew - second, myPosNew),
        type));

      myPosOld -= first;
      myPosNew -= second;
      Logger.Assert(myPosOld >= 0 && myPosNew >= 0);
    }
  }

  public class LCS
  {
    private readonly int myMaxX;
    private readonly int myMaxY;
    private readonly DiffComparer myComparer;
    private LinkedDiffPaths myPathsMatrix;
    /// <summary>
    /// Holds, for each diagonal k, the path key of the last step recorded on it, or -1 if there is
    /// none. Index is k + myMaxY.
    /// </summary>
    private int[] myPrevPathKey;
    /// <summary>
    /// Holds the furthest x on each diagonal for the previous and the current d. Index is k +
    /// myMaxY, so maxX + maxY + 1 slots cover k from -maxY to maxX.
    /// </summary>
    private int[] myPrevEnds;
    private int[] myCurrentEnds;

    public LCS(int maxX, int maxY, DiffComparer comparer)
    {
      myMaxX = maxX;
      myMaxY = maxY;
      myComparer = comparer;
      myPathsMatrix = new LinkedDiffPaths(myMaxX, myMaxY);
      myPrevPathKey = new int[myMaxX + myMaxY + 1];
      for (int i = 0; i < myPrevPathKey.Length; i++)
        myPrevPathKey[i] = -1;
      myPrevEnds = new int[myMaxX + myMaxY + 1];
      myCurrentEnds = new int[myMaxX + myMaxY + 1];
    }

    public LinkedDiffPaths Paths
    {
      get
      {
        return myPathsMatrix;
      }
    }

    public int Run()
    {
      for (int d = 0; d <= myMaxX + myMaxY; d++)
      {
        // Clamps the diagonals so they stay in range -maxY..maxX. Once d exceeds a bound, the
        // limit becomes 2*bound - d. Example: maxX = 3 and d = 5 give kend = 1.
        int kstart = -CalcBound(myMaxY, d);
        int kend = CalcBound(myMaxX, d);

        // At d = 0 only diagonal 0 exists: match from (0,0). Identical sequences of equal length
        // finish here with distance 0.
        if (d == 0)
        {
          int diagSize = SkipSnake(0, 0);
          if (diagSize > 0)
          {
            int i = diagSize - 1;
            myPrevPathKey[myMaxY] = myPathsMatrix.EncodeStep(i, i, diagSize, false, -1);
          }
          if (myMaxX == myMaxY && diagSize == myMaxX)
            return 0;
          myPrevEnds[myMaxY] = diagSize;
          continue;
        }
        else
        {
          // Carries the d-1 ends over the current diagonal range before the diagonals matching the
          // parity of d are overwritten.
          System.Array.Copy(myPrevEnds, kstart + myMaxY, myCurrentEnds, kstart + myMaxY, kend - kstart);
        }

        for (int k = kstart; k <= kend; k += 2)
        {
          int curr;
          // Diagonal -d can only be reached from k+1 by a vertical step, and diagonal d only from
          // k-1 by a horizontal step.
          if (k == -d) // insert
          {
            int prevV = myPrevEnds[k + 1 + myMaxY];
            int diagSize = FindDiagonalEnd(k + 1, prevV, true);
            curr = EncodeStep(prevV, diagSize, k, true);
          }
          else if (k == d) // delete
          {
            int prevV = myPrevEnds[k - 1 + myMaxY];
            int diagSize = FindDiagonalEnd(k - 1, prevV, false);
            curr = EncodeStep(prevV, diagSize, k, false);
          }
          else
          {
            int prevVFromLeft = myPrevEnds[k - 1 + myMaxY];
            int prevVFromRight = myPrevEnds[k + 1 + myMaxY];

            // Takes the predecessor that reaches the larger x. A horizontal step adds one to x,
            // and ties go to the vertical step.
            if (prevVFromLeft + 1 > prevVFromRight)
            {
              int diagSize = FindDiagonalEnd(k - 1, prevVFromLeft, false);
              curr = EncodeStep(prevVFromLeft, diagSize, k, false);
            }
            else
            {
              int diagSize = FindDiagonalEnd(k + 1, prevVFromRight, true);
              curr = EncodeStep(prevVFromRight, diagSize, k, true);
            }
          }

          myCurrentEnds[k + myMaxY] = curr;
          // The end is reached on diagonal maxX - maxY with x == maxX, and the distance d is
          // returned.
          if (k == myMaxX - myMaxY && curr == myMaxX)
            return d;
        }
        int[] tmp = myCurrentEnds;
        myCurrentEnds = myPrevEnds;
        myPrevEnds = tmp;
      }
      throw new System.InvalidOperationException("Should never execute here!");
    }

    /// <summary>
    /// Finds where the step lands: the end on prevDiagonal is at x = prevEnd, y = x - prevDiagonal.
    /// A vertical step adds one to y and a horizontal step adds one to x. It returns the length of
    /// the matching run from there. Example: diagonal 1 with end 3 is (3,2), and a vertical step
    /// gives (3,3).
    /// </summary>
    private int FindDiagonalEnd(int prevDiagonal, int prevEnd, bool isVertical)
    {
      int xstart = prevEnd;
      int ystart = xstart - prevDiagonal;

      if (isVertical)
        ystart++;
      else
        xstart++;
      return SkipSnake(xstart, ystart);
    }

    /// <summary>
    /// Returns the new furthest x, which is prevEnd plus the run length, plus one after a
    /// horizontal step. It records the step's last cell and run length linked to the predecessor
    /// diagonal's key, except when that cell falls outside the grid.
    /// </summary>
    private int EncodeStep(int prevEnd, int diagLength, int tDiagonal, bool afterVertical)
    {
      int xend = prevEnd + diagLength;

      int prevK = tDiagonal + myMaxY;
      if (!afterVertical)
        xend++;
      if (afterVertical)
        prevK++;
      else
        prevK--;

      int lastX = xend - 1;
      int lastY = lastX - tDiagonal;
      if (lastX == -1 || lastY == -1 || lastX >= myMaxX || lastY >= myMaxY)
        return xend;

      myPrevPathKey[tDiagonal + myMaxY] = myPathsMatrix.EncodeStep(lastX, lastY, diagLength, afterVertical, myPrevPathKey[prevK]);

      return xend;
    }

    private int CalcBound(int bound, int d)
    {
      if (d > bound)
        return 2*bound - d;
      return d;
    }

    /// <summary>
    /// Counts consecutive matches along the diagonal from (x,y), stopping at either sequence end.
    /// </summary>
    private int SkipSnake(int x, int y)
    {
      int tlen = 0;
      while (x < myMaxX && y < myMaxY && myComparer(x, y))
      {
        x++;
        y++;
        tlen++;
      }
      return tlen;
    }
  }
}
