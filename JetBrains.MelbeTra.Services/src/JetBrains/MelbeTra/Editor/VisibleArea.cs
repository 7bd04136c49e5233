/*
 * Describes the visible part of an editor by its top-left and bottom-right visual positions. It
 * provides value equality over both corners and a test for whether a position lies inside.
 */
namespace JetBrains.MelbeTra.Editor
{ 
  public struct VisibleArea
  {
    private VisualPosition myTopLeftCorner;
    private VisualPosition myBottomRightCorner;

    public VisibleArea(VisualPosition topLeftCorner, VisualPosition bottomRightCorner)
    {
      myTopLeftCorner = topLeftCorner;
      myBottomRightCorner = bottomRightCorner;
    }

    public VisualPosition TopLeftCorner
    {
      get { return myTopLeftCorner; }
    }

    public VisualPosition BottomRightCorner
    {
      get { return myBottomRightCorner; }
    }

    public override string ToString()
    {
      return "(" + myTopLeftCorner + "," + myBottomRightCorner + ")";
    }

    #region Equals

    public static bool operator==(VisibleArea left, VisibleArea right)
    {
      return left.Equals( right );
    }

    public static bool operator!=(VisibleArea left, VisibleArea right)
    {
      return !( left == right );
    }      

    public bool Equals( VisibleArea other )
    {
      return myTopLeftCorner.Equals( other.myTopLeftCorner )
             && myBottomRightCorner.Equals( other.myBottomRightCorner );
    }

    public bool Contains(VisualPosition vp)
    {
      return myTopLeftCorner.VisualColumn <= vp.VisualColumn 
        && myBottomRightCorner.VisualColumn >= vp.VisualColumn
        && myTopLeftCorner.VisualLine <= vp.VisualLine
        && myBottomRightCorner.VisualLine >= vp.VisualLine;
    }

    public override bool Equals( object obj )
    {
      // Any object that is not a VisibleArea, including null, is unequal.
      if (!( obj is VisibleArea )) return false;
      return Equals(( VisibleArea ) obj);
    }

    public override int GetHashCode()
    {
      // The hash combines the two corners' hashes with a factor of 29, which is consistent with
      // Equals comparing both corners.
      return myTopLeftCorner.GetHashCode()*29 + myBottomRightCorner.GetHashCode();
    }
    #endregion
  }
}
