using System;

namespace JetBrains.UI
{
  /// <summary>
  /// Where one thing is placed along one axis of an anchor that spans from its first to its second
  /// edge: outside before the first edge, at the first edge inside, centred, at the second edge
  /// inside, or outside after the second edge. The other names are the same places seen from the
  /// horizontal (Left, Right) or vertical (Top, Bottom) axis, or from inside (NearSide, FarSide).
  /// </summary>
  public enum Anchoring
  {
    BeforeFirst = 1,
    First = 2,
    Center = 3,
    Second = 4,
    AfterSecond = 5,

    Left = BeforeFirst,
    Top = BeforeFirst,
    NearSide = First,
    FIRST = First,
    Middle = Center,
    MIDDLE = Center,
    FarSide = Second,
    Right = AfterSecond,
    Bottom = AfterSecond
  }

  /// <summary>
  /// An anchoring along both axes. Empty (the default value) anchors nowhere.
  /// </summary>
  [Serializable]
  public struct Anchoring2D
  {
    public static readonly Anchoring2D Empty = new Anchoring2D();

    /// <summary>
    /// Below the anchor, else above it, both from the anchor's left edge.
    /// </summary>
    public static readonly Anchoring2D[] AnchorBottomOrTop = new Anchoring2D[]
      {
        new Anchoring2D(Anchoring.NearSide, Anchoring.Bottom),
        new Anchoring2D(Anchoring.NearSide, Anchoring.Top)
      };

    public Anchoring Horizontal;
    public Anchoring Vertical;

    public Anchoring2D(Anchoring horizontal, Anchoring vertical)
    {
      Horizontal = horizontal;
      Vertical = vertical;
    }

    /// <summary>
    /// Placed over the anchor on both axes, not against it.
    /// </summary>
    public bool IsInside
    {
      get { return IsInsideValue(Horizontal) && IsInsideValue(Vertical); }
    }

    private static bool IsInsideValue(Anchoring anchoring)
    {
      return anchoring == Anchoring.First || anchoring == Anchoring.Center || anchoring == Anchoring.Second;
    }

    public Anchoring2D[] ToArray()
    {
      return new Anchoring2D[] { this };
    }

    public override bool Equals(object obj)
    {
      if (!(obj is Anchoring2D))
        return false;
      Anchoring2D other = (Anchoring2D) obj;
      return Horizontal == other.Horizontal && Vertical == other.Vertical;
    }

    public override int GetHashCode()
    {
      return (int) Horizontal * 8 + (int) Vertical;
    }

    public override string ToString()
    {
      return "(" + Horizontal + ", " + Vertical + ")";
    }

    public static bool operator ==(Anchoring2D x, Anchoring2D y)
    {
      return x.Equals(y);
    }

    public static bool operator !=(Anchoring2D x, Anchoring2D y)
    {
      return !x.Equals(y);
    }
  }
}
