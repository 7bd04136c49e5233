/*
 * Represents a screen position as a zero-based visual line and a display column that counts
 * expanded tabs. It provides value equality over both numbers.
 */
namespace JetBrains.MelbeTra.Editor
{
  /// <summary>
  /// Defines a point in the screen in terms of "line"-"display column" pair.
  /// </summary>
  public struct VisualPosition
  {
    private readonly int myVisualLine;
    private readonly int myVisualColumn;
    
    public static VisualPosition Empty;

    public VisualPosition(int line, int displayColumn)
    {
      myVisualLine = line;
      myVisualColumn = displayColumn;
    }

    /// <summary>
    /// 0-based line
    /// </summary>
    public int VisualLine
    {
      get { return myVisualLine; }
    }

    /// <summary>
    /// 0-based column, expand tabulation is taken into account
    /// </summary>
    public int VisualColumn
    {
      get { return myVisualColumn; }
    }

    public override string ToString()
    {
      return "(line:" + myVisualLine + ", col:" + myVisualColumn + ")";
    }

    #region Equals
    public bool Equals(VisualPosition other)
    {
      return myVisualLine == other.myVisualLine && myVisualColumn == other.myVisualColumn;
    }

    public static bool operator==(VisualPosition left, VisualPosition right)
    {
      return left.Equals(right);
    }

    public static bool operator!=(VisualPosition left, VisualPosition right)
    {
      return !(left == right);
    }

    public override bool Equals(object obj)
    {
      if (!(obj is VisualPosition)) return false;
      return Equals((VisualPosition) obj);
    }

    public override int GetHashCode()
    {
      // The hash is line times 29 plus column, so (2, 5) gives 63. Distinct positions such as (0,
      // 29) and (1, 0) share a hash, and Equals still tells them apart.
      return myVisualLine*29 + myVisualColumn;
    }
    #endregion
  }
}
