/*
 * Hosts a single inner control and stretches it over its whole client area on every resize. It
 * reports an empty desired size, so its size comes from its parent. Swapping InnerControl removes
 * the old child and adds the new one.
 */
namespace JetBrains.MelbeTra.WindowManagement.Impl
{
  using System;
  using System.Drawing;
  using System.Windows.Forms;

  using JetBrains.MelbeTra.CommonControls;
  using JetBrains.MelbeTra.Util;

  internal class InternalControlBase : ControlWithDesiredSize
  {
    protected Control myInnerControl = null;

    internal Control InnerControl
    {
      get
      {
        return myInnerControl;
      }
      // Removes the previous child before adding the new one, so at most one inner control is
      // hosted at a time.
      set
      {
        if (myInnerControl != null)
        {
          this.Controls.Remove(myInnerControl);
        }
        myInnerControl = value;
        this.Controls.Add(myInnerControl);
      }
    }

    public InternalControlBase(System.Windows.Forms.Control innerControl)
    {
      // The inner control is required, because LayoutControls sizes it without a null check.
      Logger.Assert(innerControl != null);

      InnerControl = innerControl;
      SetStyle(ControlStyles.DoubleBuffer, true);
      SetStyle(ControlStyles.AllPaintingInWmPaint, true);
    }

    public override Size CalculateDesiredSize()
    {
      return DesiredSize = Size.Empty;
    }

    protected override void OnLayout(LayoutEventArgs levent)
    {
      //	keep empty
    }

    protected override void OnSizeChanged(EventArgs e)
    {
      LayoutControls();
    }

    /// <summary>
    /// Virtual so that subclasses can change the placement. InternalControl.AddItem calls it after
    /// replacing the inner control.
    /// </summary>
    public virtual void LayoutControls()
    {
      myInnerControl.SetBounds(0, 0, Width, Height);
    }
  }
}
