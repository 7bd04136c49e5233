/*
 * Places an optional caption control above a content control so that together they fill the
 * window. The caption gets its desired height at full width, and the content gets the rest. Layout
 * is manual: OnLayout is empty, and resizes, caption and content swaps, caption size changes and
 * visibility changes all call LayoutControls. By default LayoutControls lays out over the whole
 * area, and subclasses may override it. Controls are added to the collection lazily, during
 * layout.
 */
namespace JetBrains.MelbeTra.WindowManagement.Controls
{
  using System;
  using System.Drawing;
  using System.Windows.Forms;
  using JetBrains.MelbeTra.CommonControls;

  // класс WindowWithCaption, предоставляет область для отрисовки
  // контрола и управление его наиболее общими характеристиками
  public class WindowWithCaption : ControlWithDesiredSize
  {
    /// <summary>
    /// Hiding removes the caption from Controls at once; showing it again re-adds it during the
    /// next layout.
    /// </summary>
    public virtual bool ShowCaption
    {
      get
      {
        return myShowCaption;
      }
      set
      {
        myShowCaption = value;
        if (!myShowCaption && myCaption != null)
        {
          Controls.Remove(myCaption);
        }
        LayoutControls();
      }
    }

    public ControlWithDesiredSize Caption
    {
      get
      {
        return myCaption;
      }
      // Unsubscribing with a new delegate works because delegates compare by target and method.
      // The new caption is added to Controls during layout.
      set
      {
        if (myCaption != null)
        {
          Controls.Remove(myCaption);
          myCaption.DesiredSizeChanged -= new PreferredSizeHandler(OnCaptionSizeChanged);
        }
          
        myCaption = value;
        if (myCaption != null)
        {
          myCaption.DesiredSizeChanged += new PreferredSizeHandler(OnCaptionSizeChanged);
        }
        LayoutControls();
      }
    }

    protected virtual void OnCaptionSizeChanged(IPreferredSize iPreferredSize, Size size)
    {
      LayoutControls();
    }

    public Control ContentControl
    {
      get
      {
        return myContentControl;
      }
      set
      {
        // The old control is removed only when a different one replaces it, so assigning the same
        // control again keeps it in place.
        if (myContentControl != null && myContentControl != value)
        {
          Controls.Remove(myContentControl);
        }
        myContentControl = value;
        LayoutControls();
      }
    }

    //  members
    private bool myShowCaption = true;
    protected ControlWithDesiredSize myCaption = null;
    protected Control myContentControl = null;

    public WindowWithCaption(ControlWithDesiredSize myCaption, Control myContent)
    {
      SetStyle(ControlStyles.DoubleBuffer, true);
      SetStyle(ControlStyles.AllPaintingInWmPaint, true);

      myShowCaption = true;

      // Fields are set directly, so no DesiredSizeChanged handler is attached to this caption
      // until the Caption setter is used.
      this.myCaption = myCaption;
      this.myContentControl = myContent;

      LayoutControls();
    }

    /// <summary>
    /// Example: for a 200x300 area and a caption desired height of 20, the caption gets
    /// (0,0,200,20) and the content gets (0,20,200,280). Dock and Anchor are cleared so that
    /// WinForms does not move the children. All control adds happen between LockFocus and
    /// ReleaseFocus.
    /// </summary>
    protected void LayoutInRect(Rectangle rControls)
    {
      FocusManager.Instance.LockFocus();

      int iCaptionSpaceNeeded = 0;
      if (myCaption != null && myShowCaption)
      {
        if (!Controls.Contains(myCaption))
        {
          myCaption.Dock = DockStyle.None;
          myCaption.Anchor = AnchorStyles.None;
          this.Controls.Add(myCaption);
        }
        myCaption.SetBounds(rControls.Left, rControls.Top, rControls.Width, myCaption.DesiredSize.Height);
        iCaptionSpaceNeeded = myCaption.Height;
      }
      if (myContentControl != null)
      {
        if (!Controls.Contains(myContentControl))
        {
          myContentControl.Dock = DockStyle.None;
          myContentControl.Anchor = AnchorStyles.None;
          Controls.Add(myContentControl);
        }
        myContentControl.SetBounds(rControls.Left, rControls.Top + iCaptionSpaceNeeded,
                                    rControls.Width, rControls.Height - iCaptionSpaceNeeded);
      }

      FocusManager.Instance.ReleaseFocus();
    }

    protected void DefaultLayout()
    {
      LayoutInRect(RectAll);
    }

    protected virtual void LayoutControls()
    {
      DefaultLayout();
    }

    public Rectangle RectAll
    {
      get
      {
        return new Rectangle(new Point(0, 0), Size);
      }
    }

    /// <summary>
    /// Only the caption contributes; the content adds nothing to the desired size.
    /// </summary>
    public override Size CalculateDesiredSize()
    {
      if (ShowCaption && myCaption != null)
      {
        myCaption.CalculateDesiredSize();
        DesiredSize = myCaption.DesiredSize;
      }
      else
      {
        DesiredSize = new Size(0, 0);
      }

      return DesiredSize;
    }

    protected override void OnLayout(LayoutEventArgs levent)
    {
      //  pls. keep empty!!!
    }

    protected override void OnSizeChanged(EventArgs e)
    {
      LayoutControls();
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      //  keep empty
    }

    /// <summary>
    /// Children cover the whole area, so nothing is painted here.
    /// </summary>
    protected override void OnPaintBackground(PaintEventArgs pevent)
    {
      //  keep empty
    }
  }
}
