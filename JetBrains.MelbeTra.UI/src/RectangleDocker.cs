/*
 * Computes, entirely inside its constructor, where a rectangle of a given size goes against an
 * anchor rectangle on a screen. The allowed dispositions are tried in order: each becomes a
 * candidate position clipped to the screen, and the first fully visible candidate ends the search.
 * If none fits whole, the candidate with the smallest squared shortfall in width and height is
 * kept. Inside dispositions are turned into equivalent outside ones by shifting the anchor, while
 * centring over the anchor is handled separately. Result packages the chosen rectangle, the
 * original anchor and the disposition recorded for the candidate.
 */
using System;
using System.Drawing;

using JetBrains.MelbeTra.Util;

using JetBrains.UI;

namespace JetBrains.MelbeTra.UI
{
  /// <summary>
  /// Positions rectangle against anchor.
  /// </summary>
  public struct RectangleDocker
  {
    Rectangle myScreen;
    Rectangle myAnchoringRect;
    Rectangle myCandidateRect;
    Anchoring2D myCandidateDisposition;
    /// <summary>
    /// Squared shortfall between the requested size and the best candidate's visible size; 0 means
    /// fully visible, and Int32.MaxValue means no candidate has been recorded yet.
    /// </summary>
    int myCandidateRatio;

    Size mySize;
    Anchoring2D[] myAllowedDispositions;

    /// <summary>Docks the rectangle.</summary>
    public RectangleDocker (Rectangle rectAnchor, Size size, Anchoring2D[] dispositionsAllowed, Rectangle screen)
    {
      if (dispositionsAllowed == null)
        throw new ArgumentNullException ("dispositionsAllowed");
      if (dispositionsAllowed.Length == 0)
        throw new ArgumentException ("Dispositions must be specified.", "dispositionsAllowed");

      myAnchoringRect = rectAnchor;
      myScreen  = screen;
      mySize = size;
      myAllowedDispositions = dispositionsAllowed;

      // prepare the result
      myCandidateRect = Rectangle.Empty;
      myCandidateDisposition = Anchoring2D.Empty;
      // Starting from the largest int lets any partly visible candidate count as better than
      // having none.
      myCandidateRatio = Int32.MaxValue;

      // adjust the requested size to the screen size
      mySize = new Size (Math.Min (myScreen.Size.Width, mySize.Width), Math.Min (myScreen.Size.Height, mySize.Height));

      // The size was clamped to the screen first, so an oversized request can still fit: 2000x500
      // on a 1600x1200 screen becomes 1600x500, which some disposition may show whole.
      Attach ();
    }

    public Rectangle Screen { get { return myScreen; } }
    public Rectangle AnchoringRect { get { return myAnchoringRect; } }

    public Rectangle CandidateRect
    {
      get { return myCandidateRect; }
    }

    public Anchoring2D CandidateDisposition
    {
      get { return myCandidateDisposition; }
    }

    public int CandidateRatio
    {
      get { return myCandidateRatio; }
    }

    public Size Size
    {
      get { return mySize; }
    }

    public Anchoring2D[] AllowedDispositions
    {
      get { return myAllowedDispositions; }
    }

    public LayoutResult Result
    {
      // When no disposition fit entirely, this holds the best partial candidate; CandidateRatio
      // tells which case applies (0 means complete).
      get { return new LayoutResult (CandidateRect, AnchoringRect, CandidateDisposition); }
    }

    private void Attach ()
    {
      // Dispositions are tried in the caller's order of preference, and the loop stops at the
      // first fully visible placement, so later entries count only when earlier ones get clipped.
      foreach (Anchoring2D disposition in myAllowedDispositions)
      {
        if (AttachRect (myAnchoringRect, disposition))  break;
      }
    }

    private bool AttachRect (Rectangle rectAnchor, Anchoring2D disposition)
    {
      // Inside dispositions overlay the anchor. Middle/Middle centres on it directly, and the
      // other inside dispositions are mapped to outside placements.
      if (disposition.IsInside)
      {
        // we are asked to place the rectangle over the anchor
        if (disposition == new Anchoring2D (Anchoring.Middle, Anchoring.Middle))
          return AttachRectMiddle (disposition, rectAnchor);

        return AttachRectInside (rectAnchor, disposition);
      }
      else
        // we are asked to place the rectangle against the anchor
        return AttachRectOutside (rectAnchor, disposition);
    }

    /// <summary>
    /// Both Center helpers shift the rectangle back onto the screen, and the size is already no
    /// larger than the screen, so with a non-negative size this candidate lies fully on screen and
    /// a Middle/Middle disposition ends the search.
    /// </summary>
    private bool AttachRectMiddle (Anchoring2D disposition, Rectangle rectAnchor)
    {
      // specialized code for the case
      Rectangle rectCandidate  = new Rectangle (Point.Empty, mySize);
      Point ptCenter = Rects.GetCenter (rectAnchor);

      CenterHorizontally (ptCenter, ref rectCandidate);
      CenterVertically (ptCenter, ref rectCandidate);

      return CheckCandidate (ref rectCandidate, disposition);
    }

    /// <summary>
    /// Maps each inside side to an outside one by moving the anchor one anchor-width or
    /// anchor-height. For example, with anchor X=100 and Width=50, NearSide moves the anchor to
    /// X=50 and becomes Right, giving candidate X = 50+50 = 100, which is left-aligned with the
    /// original anchor. The disposition recorded for the candidate is this translated one.
    /// </summary>
    private bool AttachRectInside (Rectangle rectAnchor, Anchoring2D disposition)
    {
      // our disposition is inside. let's find an equivalent disposition, outside of the rectangle anchor
      switch (disposition.Horizontal)
      {
      case Anchoring.NearSide:
        disposition.Horizontal = Anchoring.Right;
        rectAnchor.X -= rectAnchor.Width;
        break;
      case Anchoring.FarSide:
        disposition.Horizontal = Anchoring.Left;
        rectAnchor.X += rectAnchor.Width;
        break;
      case Anchoring.Middle:
        break;
      default:
        throw new ArgumentOutOfRangeException (String.Format ("Unexpected horizontal dispositon in {0}.", disposition));
      }

      // FarSide moves the anchor down by its height and becomes Top, so candidate Y = oldTop +
      // height - size.Height, which bottom-aligns with the original anchor.
      switch (disposition.Vertical)
      {
      case Anchoring.NearSide:
        disposition.Vertical = Anchoring.Bottom;
        rectAnchor.Y -= rectAnchor.Height;
        break;
      case Anchoring.FarSide:
        disposition.Vertical = Anchoring.Top;
        rectAnchor.Y += rectAnchor.Height;
        break;
      case Anchoring.Middle:
        break;
      default:
        throw new ArgumentOutOfRangeException (String.Format ("Unexpected vertical dispositon in {0}.", disposition));
      }

      // we are asked to place the rectangle against the anchor
      return AttachRectOutside (rectAnchor, disposition);
    }

    /// <summary>
    /// Left and Top put the candidate just outside the anchor's near edge, while Right and Bottom
    /// start it at the far edge. NearSide and FarSide align the candidate's edge with the anchor's
    /// matching edge, and Middle centres it. For example, with anchor Left=100 and a width of 300,
    /// Left gives X = -200.
    /// </summary>
    private bool AttachRectOutside (Rectangle rectAnchor, Anchoring2D disposition)
    {
      Rectangle rectCandidate  = new Rectangle (Point.Empty, mySize);

      // horizontal calculations
      switch (disposition.Horizontal)
      {
      case Anchoring.Left:
        rectCandidate.X = rectAnchor.Left - mySize.Width;
        break;
      case Anchoring.Right:
        rectCandidate.X = rectAnchor.Right;
        break;
      case Anchoring.NearSide:
        rectCandidate.X = rectAnchor.Left;
        break;
      case Anchoring.FarSide:
        rectCandidate.X = rectAnchor.Right - mySize.Width;
        break;
      case Anchoring.Middle:
        CenterHorizontally (Rects.GetCenter (rectAnchor), ref rectCandidate);
        break;
      default:
        throw new ArgumentOutOfRangeException (String.Format ("Unexpected horizontal dispositon in {0}.", disposition));
      }

      // vertical calculations
      switch (disposition.Vertical)
      {
      case Anchoring.Top:
        rectCandidate.Y = rectAnchor.Top - mySize.Height;
        break;
      case Anchoring.Bottom:
        rectCandidate.Y = rectAnchor.Bottom;
        break;
      case Anchoring.NearSide:
        rectCandidate.Y = rectAnchor.Top;
        break;
      case Anchoring.FarSide:
        rectCandidate.Y = rectAnchor.Bottom - mySize.Height;
        break;
      case Anchoring.Middle:
        CenterVertically (Rects.GetCenter (rectAnchor), ref rectCandidate);
        break;
      default:
        throw new ArgumentOutOfRangeException (String.Format ("Unexpected vertical dispositon in {0}.", disposition));
      }

      // Clipping shrinks the candidate to its visible part, and CheckCandidate scores the lost
      // width and height; a candidate wholly off screen becomes Rectangle.Empty.
      rectCandidate.Intersect (myScreen);

      return CheckCandidate (ref rectCandidate, disposition);
    }

    /// <summary>
    /// Returns true only when the clipped candidate still shows the whole clamped size, recording
    /// it with ratio 0. Otherwise it scores cx²+cy² and keeps the candidate only if strictly
    /// better, so ties keep the earlier disposition. For example, 200x100 clipped to 150x100 scores
    /// 2500 and beats a clip to 200x40, which scores 3600.
    /// </summary>
    private bool CheckCandidate (ref Rectangle rectCandidate, Anchoring2D disposition)
    {
      // Candidates start at mySize and are only shifted or clipped, so they cannot exceed it;
      // these checks assert that.
      if (rectCandidate.Width > mySize.Width)
        throw new InvalidOperationException ("The candidate is wider than needed.");
      if (rectCandidate.Height > mySize.Height)
        throw new InvalidOperationException ("The candidate is higher than needed.");
      
      // if we got visible all the content, we are done
      if (rectCandidate.Width >= mySize.Width && rectCandidate.Height >= mySize.Height)
      {
        myCandidateRect = rectCandidate;
        myCandidateDisposition = disposition;
        myCandidateRatio = 0;
        return true;
      }

      // compare this rectangle to the best candidate so far
      int cx = mySize.Width - rectCandidate.Width;
      int cy = mySize.Height - rectCandidate.Height;

      int n = cx*cx + cy*cy;
      if (n < myCandidateRatio)
      {
        myCandidateRect = rectCandidate;
        myCandidateDisposition = disposition;
        myCandidateRatio = n;        
      }

      return false;
    }

    /// <summary>
    /// For example, with screen Top 0, centre Y 20 and height 100, Y starts at -30 and is shifted
    /// down to 0.
    /// </summary>
    private void CenterVertically (Point ptCenter, ref Rectangle rectCandidate)
    {
      // try to center the rectangle vertically over the anchor
      rectCandidate.Y = ptCenter.Y - rectCandidate.Height/2;

      // adjust the rectangle to be inside the desktop
      if (rectCandidate.Top < myScreen.Top)
        rectCandidate.Y += myScreen.Top - rectCandidate.Top;
      if (rectCandidate.Bottom > myScreen.Bottom)
        rectCandidate.Y -= rectCandidate.Bottom - myScreen.Bottom;
    }

    /// <summary>
    /// For example, with screen Right 1600, centre X 1580 and width 200, X starts at 1480 with
    /// Right 1680, then moves left by 80 to X=1400.
    /// </summary>
    private void CenterHorizontally (Point ptCenter, ref Rectangle rectCandidate)
    {
      // try to center the rectangle horizontally below the anchor
      rectCandidate.X = ptCenter.X - rectCandidate.Width/2;

      // adjust the rectangle to be inside the desktop
      if (rectCandidate.Left < myScreen.Left)
        rectCandidate.X += myScreen.Left - rectCandidate.Left;
      if (rectCandidate.Right > myScreen.Right)
        rectCandidate.X -= rectCandidate.Right - myScreen.Right;
    }
  }
}
