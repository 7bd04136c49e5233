using System;
using System.Drawing;
using System.Windows.Forms;
using JetBrains.MelbeTra.CommonControls;

namespace JetBrains.MelbeTra.WindowManagement.Controls
{
  /// <summary>
  /// Placed in the docked window it is a container that represents one of the panels within it.
  /// When tool window contains one container it fills up all the available client area of window.
  /// When tool window contains several containers, containers are positioned according to splitting hierarchy, that is either horizontally or vertical.
  /// If constituent contaners are known to have explicit desired size (currently set by DockableToolContainer, that holds title bar)
  /// this container obtains contains known size and calculates its desired size.
  /// </summary>
  internal class ContainerWithDesiredSize : ControlWithDesiredSize
  {
    bool myIsHorizontal;
    public bool IsHorizontal
    {
      get
      {
        return myIsHorizontal;
      }
    }

    /// <summary>
    /// These are pixel gaps: 2 at the outer border and 4 between visible children.
    /// </summary>
    protected int GAP_BORDER = 2;
    protected int GAP_BETWEEN = 4;

    public ContainerWithDesiredSize (bool myIsHorizontal)
    {
      // All painting happens in OnPaint with double buffering, which avoids flicker during layout.
      SetStyle (ControlStyles.AllPaintingInWmPaint, true);
      SetStyle (ControlStyles.DoubleBuffer, true);
      SetStyle (ControlStyles.UserPaint, true);
      Size = new Size (10, 10);
      this.myIsHorizontal = myIsHorizontal;
      CalculateDesiredSize ();
    }

    // add/remove

    protected virtual void AddControl (IPreferredSize preferredSize)
    {
      // Docking and anchoring are cleared because LayoutControls sets bounds by hand.
      Control control = (Control)preferredSize;     
      control.Dock = DockStyle.None;
      control.Anchor = AnchorStyles.None;
      Controls.Add (control);
      preferredSize.DesiredSizeChanged += new PreferredSizeHandler (OnControlSizeChanged);
      CalculateDesiredSize ();
      LayoutControls ();
    }

    protected virtual void RemoveControl (IPreferredSize preferredSize)
    {
      Control control = (Control)preferredSize;     
      // The handler unsubscribes before removal so the removed control stops triggering relayout.
      preferredSize.DesiredSizeChanged -= new PreferredSizeHandler (OnControlSizeChanged);
      Controls.Remove (control);
      CalculateDesiredSize ();
      LayoutControls ();
    }

    // layout
    protected virtual bool IsHidden (Control c)
    {
      return false;
    }

    public virtual void LayoutControls ()
    {
      int totalControlsCount = Controls.Count;
      if (totalControlsCount == 0)
        return ;

      int x1 = GAP_BORDER;
      int y1 = GAP_BORDER;
      // When the desired size fits, children get exactly their desired size and any leftover space
      // stays empty.
      if (DesiredSize.Width <= Size.Width && DesiredSize.Height <= Size.Height)
      { // everything is fine, my own (child) will confirm to my size

        if (IsHorizontal)
        {
          foreach (ControlWithDesiredSize c in Controls)
          {
            int desiredWidth = c.DesiredSize.Width;
            int desiredHeight = c.DesiredSize.Height;
            if (!IsHidden (c))
            {
              c.SetBounds (x1, y1, desiredWidth, desiredHeight);
              x1 = c.Right + GAP_BETWEEN; // make a hole on the right
            }
            else
            {
              // Hidden children are moved fully off-screen at negative coordinates instead of
              // being removed.
              c.SetBounds (-desiredWidth - 1, -desiredHeight - 1, desiredWidth, desiredHeight);
            }
          }
        }
        else
        {
          foreach (ControlWithDesiredSize c in Controls)
          {
            int desiredWidth = c.DesiredSize.Width;
            int desiredHeight = c.DesiredSize.Height;
            if (!IsHidden (c))
            {
              c.SetBounds (x1, y1, desiredWidth, desiredHeight);
              y1 = c.Bottom + GAP_BETWEEN; // make a hole on the bottom
            }
            else
            {
              c.SetBounds (-desiredWidth - 1, -desiredHeight - 1, desiredWidth, desiredHeight);
            }
          }
        }
        return ;
      }

      // horror show, resize my children to comfort my own size
      if (IsHorizontal)
      {
        // When space is short, visible and hidden children alike get equal shares. For example, a
        // width of 100 with 3 children gives (100-4-8)/3 = 29 each.
        int width = (Width - 2 * GAP_BORDER - (totalControlsCount - 1) * GAP_BETWEEN) / totalControlsCount;
        int height = Height - 2 * GAP_BORDER;
        foreach (ControlWithDesiredSize c in Controls)
        {
          c.SetBounds (x1, y1, width, height);
          x1 = c.Right + GAP_BETWEEN; // make a hole on the right
        }
      }
      else
      {
        int width = Width - 2 * GAP_BORDER;
        int height = (Height - 2 * GAP_BORDER - (totalControlsCount - 1) * GAP_BETWEEN) / totalControlsCount;
        foreach (ControlWithDesiredSize c in Controls)
        {
          c.SetBounds (x1, y1, width, height);
          y1 = c.Bottom + GAP_BETWEEN; // make a hole on the bottom
        }
      }
    }

    /// <summary>
    /// Base layout is skipped because positions come only from LayoutControls.
    /// </summary>
    protected override void OnLayout (LayoutEventArgs levent)
    {
      // block base calling into SuspendLayout/ResumeLayout
    }

    protected override void OnSizeChanged (EventArgs e)
    {
      LayoutControls ();
    }

    protected override void OnPaint (PaintEventArgs e)
    {
      using (Brush brush = new SolidBrush (SystemColors.Control))
      {
        e.Graphics.FillRectangle (brush, ClientRectangle);
      }
    }

    /// <summary>
    /// Left empty because OnPaint fills the whole client area, so erasing the background would only
    /// cause flicker.
    /// </summary>
    protected override void OnPaintBackground (PaintEventArgs pevent)
    {
    }

    // desire size

    protected Size CalculateControlsDesiredSize ()
    {
      int totalControlsCount = Controls.Count;
      if (totalControlsCount == 0)
        return Size.Empty;

      int nTrues = 0;
      // The cross-axis size comes from the first child, even if that child is hidden.
      Size firstDesiredSize = (Controls[0] as ControlWithDesiredSize).DesiredSize;
      int totalHeight = 0;
      int totalWidth = 0;

      // sum all the sizes to calculate desired size of this container
      foreach (ControlWithDesiredSize c in Controls)
      {
        if (!IsHidden (c))
        {
          totalWidth += c.DesiredSize.Width;
          totalHeight += c.DesiredSize.Height;
        }
        else
        {
          nTrues += 1;
        }
      }

      // When every child is hidden the desired size is empty, which also skips the gap arithmetic.
      if (nTrues == totalControlsCount)
        return Size.Empty;

      if (IsHorizontal)
      {
        totalHeight = firstDesiredSize.Height + 2 * GAP_BORDER;
        // Gaps are counted only between visible children. For example, 3 visible children of width
        // 50 give 150+2*4+2*2 = 162.
        totalWidth += (totalControlsCount - nTrues - 1) * GAP_BETWEEN + 2 * GAP_BORDER;
      }
      else
      {
        totalWidth = firstDesiredSize.Width + 2 * GAP_BORDER;
        totalHeight += (totalControlsCount - nTrues - 1) * GAP_BETWEEN + 2 * GAP_BORDER;
      }
      return new Size (totalWidth, totalHeight);
    }

    public override Size CalculateDesiredSize ()
    {
      return DesiredSize = CalculateControlsDesiredSize ();
    }

    protected virtual void OnControlSizeChanged (IPreferredSize iPreferredSize, Size size)
    {
      CalculateDesiredSize ();
      LayoutControls ();
    }

    public override void Refresh ()
    {
      CalculateDesiredSize ();
      LayoutControls ();
      base.Refresh ();
    }
  }
}
