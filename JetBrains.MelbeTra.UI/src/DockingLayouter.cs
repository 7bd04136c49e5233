/*
 * Keeps a popup's LayoutResult current against an anchor. A change to the requested Size, the
 * anchor, the allowed dispositions or the padding calls UpdateLayout, and so does the anchor
 * raising AnchorChanged. UpdateLayout has RectangleDocker place a rectangle of that size against
 * the anchor's rectangle, within the bounds of the screen holding the anchor. A layout that
 * differs from the stored one replaces it and is announced through LayoutChanged. The layouter
 * owns its anchor, so replacing the anchor or disposing the layouter disposes the old one.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using JetBrains.MelbeTra.Util;

using JetBrains.UI;
using JetBrains.UI.Interop;

namespace JetBrains.MelbeTra.UI
{
  public class DockingLayouter: IPopupLayouter
  {
    public DockingLayouter (IAnchoringRect anchor)
      : this (anchor, Anchoring2D.AnchorBottomOrTop, 0)
    {
    }

    public DockingLayouter (IAnchoringRect anchor, Anchoring2D[] dispositions)
      : this (anchor, dispositions, 0)
    {
    }

    /// <summary>
    /// The setters each call UpdateLayout, so the flag stops them from laying out half-initialized
    /// state; the single UpdateLayout after the finally block runs once every value is in place.
    /// </summary>
    public DockingLayouter (IAnchoringRect anchor, Anchoring2D[] dispositions, int padding)
    {
      if (anchor == null)
        throw new ArgumentNullException ("anchor");
      if (dispositions == null)
        throw new ArgumentNullException ("dispositions");

      mySuppressLayout = true;
      try
      {
        Anchor = anchor;

        Dispositions = dispositions;
        Padding = padding;
      }
      finally
      {
        mySuppressLayout = false;
      }

      UpdateLayout ();
    }

    Size mySize = Size.Empty;
    /// <summary>
    /// Same default as the one-argument constructor passes, so a fresh layouter starts with
    /// bottom-or-top placement.
    /// </summary>
    Anchoring2D[] myDispositions = Anchoring2D.AnchorBottomOrTop;
    LayoutResult myLayout = LayoutResult.Empty;
    IAnchoringRect myAnchor;
    UserDataHolder myUserData = new UserDataHolder ();
    int myPadding;

    bool mySuppressLayout;

    public virtual Size Size
    {
      get { return mySize; }
      set
      {
        if (value == mySize)  return;
        mySize = value;

        UpdateLayout ();
      }
    }

    public virtual LayoutResult Layout
    {
      get { return myLayout; }
      // An equal layout (same bounds, anchor and disposition) is ignored, so LayoutChanged fires
      // only when the computed result actually changes.
      protected set
      {
        if (value == myLayout)  return;
        myLayout = value;

        FireLayoutChanged ();
      }
    }

    protected void FireLayoutChanged ()
    {
      try
      {
        if (LayoutChanged != null)  LayoutChanged(this, EventArgs.Empty);
      }
      catch (Exception exc)
      {
        Logger.LogException (exc);
      }
    }

    public virtual IAnchoringRect Anchor
    {
      get { return myAnchor; }
      // The old anchor is unsubscribed and disposed before the new one is attached, so every
      // assigned anchor becomes owned by the layouter; reassigning the same instance returns early
      // and so never disposes an anchor still in use.
      set
      {
        if (value == null)
          throw new ArgumentNullException ("value");
        if (ReferenceEquals (value, myAnchor))  return;

        if (myAnchor != null)
        {
          myAnchor.AnchorChanged -= OnAnchorChanged;
          myAnchor.Dispose();
          myAnchor = null;
        }

        myAnchor = value;
        myAnchor.AnchorChanged += OnAnchorChanged;
        UpdateLayout ();
      }
    }

    public Anchoring2D[] Dispositions
    {
      get { return myDispositions; }
      set
      {
        if (value == null)
          throw new ArgumentNullException ("value");
        if (value.Length == 0)
          throw new ArgumentException ("There must be at least one disposition specified.", "value");
        // Identity comparison: a new array with the same contents still triggers a relayout, while
        // editing the current array in place does not.
        if (value == myDispositions)  return;

        myDispositions = value;
        UpdateLayout ();
      }
    }

    public int Padding
    {
      get { return myPadding; }
      set
      {
        if (value == myPadding)  return;

        myPadding = value;
        UpdateLayout ();
      }
    }

    /// <summary>
    /// Returns early while the constructor suppresses layout. The anchor rectangle also chooses the
    /// screen, so a popup anchored on a second monitor is confined to that monitor.
    /// </summary>
    protected virtual void UpdateLayout ()
    {
      if (mySuppressLayout)  return;
      
      IAnchoringRect anchor = Anchor;
      Rectangle rectAnchor  = anchor == null ? Rectangle.Empty : anchor.Rectangle;

      Rectangle screen = GetScreenBounds (rectAnchor);

      Layout = new RectangleDocker (rectAnchor, Size, Dispositions, screen).Result;
    }

    private void OnAnchorChanged (object sender, EventArgs e)
    {
      UpdateLayout ();
    }

    public event EventHandler LayoutChanged;

    public virtual void Dispose ()
    {
      if (myAnchor != null)
        myAnchor.Dispose();
    }

    public void PutData<T> (Key<T> key, T val) where T: class
    {
      myUserData.PutData (key, val);
    }

    public T GetData<T> (Key<T> key) where T: class
    {
      return myUserData.GetData (key);
    }

    /// <summary>
    /// Virtual so subclasses can supply other bounds; by default Screen.GetBounds returns the
    /// bounds of the display holding the largest part of the anchor rectangle.
    /// </summary>
    public virtual Rectangle GetScreenBounds (Rectangle rectAnchor)
    {
      return Screen.GetBounds (rectAnchor);
    }
  }
}
