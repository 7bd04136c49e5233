/*
 * A value object for one diff fragment: a range in the old text, a range in the new text and a
 * fragment type, fixed at construction. Range returns the range for one side. Equality and hashing
 * depend on all three fields, so equal fragments can serve as dictionary keys.
 */
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Vcs.Diff.Impl
{
  public class DiffFragment
  {
    private readonly TextRange myRangeOld;
    private readonly TextRange myRangeNew;
    private readonly DiffFragmentType myDiffFragmentType;

    public DiffFragment(TextRange rangeOld, TextRange rangeNew, DiffFragmentType fragmentType)
    {
      myRangeOld = rangeOld;
      myRangeNew = rangeNew;
      myDiffFragmentType = fragmentType;
    }

    public TextRange Range(DiffSide side)
    {
      switch (side)
      {
        case DiffSide.OLD:
          return myRangeOld;
        case DiffSide.NEW:
          return myRangeNew;
      }

      // Reached only for a side value other than OLD or NEW.
      return TextRange.InvalidRange;
    }

    public DiffFragmentType Type
    {
      get { return myDiffFragmentType; }
    }

    /// <summary>
    /// Fragments are equal when both ranges and the type are.
    /// </summary>
    public override bool Equals(object obj)
    {
      DiffFragment fragment = obj as DiffFragment;
      return fragment != null && myRangeOld == fragment.myRangeOld && myRangeNew == fragment.myRangeNew &&
             myDiffFragmentType == fragment.myDiffFragmentType;
    }

    public override int GetHashCode()
    {
      // Combines the three parts with the multiplier 31. With range hashes 1 and 2 and type 0, the
      // result is (1*31+2)*31+0 = 1023.
      return (myRangeOld.GetHashCode() * 31 + myRangeNew.GetHashCode()) * 31 + (int) myDiffFragmentType;
    }

    public override string ToString()
    {
      return "Old:" + myRangeOld + " New:" + myRangeNew + " Type:" + Type;
    }
  }
}
