/*
 * Defines LayoutResult and AnchoringRect. LayoutResult is a value type recording where a rectangle
 * was placed, the anchor rectangle it was placed against, and the disposition used. AnchoringRect
 * is an abstract base for anchors whose rectangle can change over time. Derived classes update
 * Rectangle through its protected setter, which raises AnchorChanged only when the value really
 * differs, so listeners recompute placement only on real moves. Equality in both types is by
 * value: LayoutResult compares all three fields, and AnchoringRect compares only its rectangle.
 */
using System;
using System.Drawing;
using System.Runtime.CompilerServices;

using JetBrains.MelbeTra.Util;

using JetBrains.UI;

namespace JetBrains.MelbeTra.UI
{
  public struct LayoutResult
  {
    public LayoutResult (Rectangle bounds, Rectangle anchor, Anchoring2D disposition)
    {
      Bounds = bounds;
      AnchoringRect = anchor;
      Disposition = disposition;
    }

    public LayoutResult (Rectangle bounds)
      : this (bounds, Rectangle.Empty, Anchoring2D.Empty)
    {
    }

    /// <summary>
    /// Shared starting value with empty bounds, an empty anchor and Anchoring2D.Empty, used before
    /// any layout has been computed.
    /// </summary>
    public static LayoutResult Empty = new LayoutResult (Rectangle.Empty);

    public Rectangle Bounds;
    public Rectangle AnchoringRect;
    public Anchoring2D Disposition;

    public Size Size
    {
      get { return Bounds.Size; }
    }

    public Point Location
    {
      get { return Bounds.Location; }
    }

    public override String ToString ()
    {
      return String.Format ("LayoutResult @{0} against {1} as {2}", Bounds, AnchoringRect, Disposition);
    }

    public override bool Equals (Object obj)
    {
      if (ReferenceEquals (this, obj))  return true;

      if (!(obj is LayoutResult))  return false;
      LayoutResult that = (LayoutResult) obj;

      if (!Object.Equals (Bounds, that.Bounds)) return false;
      if (!Object.Equals (AnchoringRect, that.AnchoringRect)) return false;
      if (!Object.Equals (Disposition, that.Disposition)) return false;

      return true;
    }

    /// <summary>
    /// Folds the three field hashes with multiplier 29, so hashes 1, 2 and 3 give (1*29+2)*29+3 =
    /// 904; it uses the same three fields Equals compares, so equal results hash alike.
    /// </summary>
    public override int GetHashCode ()
    {
      int d = Bounds.GetHashCode ();
      d = 29*d + AnchoringRect.GetHashCode ();
      d = 29*d + Disposition.GetHashCode ();
      return d;
    }

    public static bool operator == (LayoutResult α, LayoutResult β)
    {
      return Object.Equals (α, β);
    }

    public static bool operator != (LayoutResult ξ, LayoutResult η)
    {
      return !Object.Equals (ξ, η);
    }
  }

  public abstract class AnchoringRect: IAnchoringRect
  {
    UserDataHolder myUserData = new UserDataHolder ();
    private Rectangle myRectangle;

    public abstract void Dispose ();

    protected AnchoringRect ()
    {
    }

    public event EventHandler AnchorChanged;
    protected abstract void UpdateAnchor ();

    /// <summary>
    /// An exception thrown by a subscriber is logged and swallowed, so a failing listener cannot
    /// abort the setter that raised the change; handlers after the throwing one in the invocation
    /// list are not called.
    /// </summary>
    protected void FireAnchorChanged ()
    {
      try
      {
        if (AnchorChanged != null)  AnchorChanged(this, EventArgs.Empty);
      }
      catch (Exception exc)
      {
        Logger.LogException (exc);
      }
    }

    public void PutData<T> (Key<T> key, T val) where T: class
    {
      myUserData.PutData (key, val);
    }

    public T GetData<T> (Key<T> key) where T: class
    {
      return myUserData.GetData (key);
    }

    public override String ToString ()
    {
      return GetType().Name + "@" + myRectangle;
    }

    /// <summary>
    /// Two anchors are equal when their rectangles match, whatever their concrete types;
    /// GetHashCode hashes the same rectangle so the two stay consistent.
    /// </summary>
    public override bool Equals (Object obj)
    {
      if (this == obj)  return true; 
      AnchoringRect that = obj as AnchoringRect;
      if (that == null)  return false;

      return Object.Equals (myRectangle, that.myRectangle);
    }

    public override int GetHashCode ()
    {
      return myRectangle.GetHashCode();
    }

    public virtual Rectangle Rectangle
    {
      get { return myRectangle; }
      // Assigning an equal rectangle returns early, so AnchorChanged fires only on real changes
      // and repeated identical updates cause no relayout.
      protected set
      {
        if (value == myRectangle)  return;
        myRectangle = value;
        FireAnchorChanged ();
      }
    }

    public TransformedAnchoringRect Transform (Size offset)
    {
      return new TransformedAnchoringRect (this, offset);
    }

    public TransformedAnchoringRect Transform (Size offset, Anchoring2D collapseto)
    {
      return new TransformedAnchoringRect (this, offset, collapseto);
    }
  }
}
