/*
 * Compares sizes and clamps them to maximum width and height limits. IsSmaller and Satisfies count
 * equal dimensions as fitting. Constrain keeps the smaller of each dimension and its limit, so
 * 300x50 under a 200x100 constraint becomes 200x50.
 */
using System.Drawing;
namespace JetBrains.MelbeTra.CommonControls
{
  public class SizeUtil
  {
    public static bool IsSmaller(Size small, Size large)
    {
      return small.Width <= large.Width && small.Height <= large.Height;
    }
  }

  public class SizeConstraint
  {
    public static readonly SizeConstraint Empty = new SizeConstraint(-1, -1);
    private int myMaxWidth;
    private int myMaxHeight;
    public int MaxWidth
    {
      get { return myMaxWidth; }
    }
    public int MaxHeight
    {
      get { return myMaxHeight; }
    }
    public bool IsEmpty
    {
      // Empty is marked only by both limits being -1.
      get { return myMaxWidth == -1 && myMaxHeight == -1; }
    }
    
    public SizeConstraint(Size size)
      : this(size.Width, size.Height)
    {
    }
    public SizeConstraint(int maxWidth, int maxHeight)
    {
      myMaxWidth = maxWidth;
      myMaxHeight = maxHeight;
    }
    public bool Satisfies(Size size)
    {
      return size.Width <= myMaxWidth && size.Height <= myMaxHeight;
    }
    public Size Constrain(Size size)
    {
      return new Size(size.Width <= myMaxWidth ? size.Width : myMaxWidth, size.Height <= myMaxHeight ? size.Height : myMaxHeight);
    }
    public override bool Equals(object obj)
    {
      SizeConstraint c = obj as SizeConstraint;
      return c != null && (c.myMaxHeight == myMaxHeight && c.myMaxWidth == myMaxWidth);
    }
    public override int GetHashCode()
    {
      // Both limits feed the hash, as in Equals: 200x100 gives 100*29+200 = 3100.
      return myMaxHeight * 29 + myMaxWidth;
    }
  }
}
