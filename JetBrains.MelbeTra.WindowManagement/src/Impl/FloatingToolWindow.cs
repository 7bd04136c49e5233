/*
 * Hosts one ToolWindow in an owned, sizable form with no control box, filling the client area and
 * sharing a FloatingToolWindowCaption with the hosted window. Assigning ToolWindow swaps the
 * hosted window and carries its IsFake and Hidden flags over to the new one. Focus notifications
 * arrive through OnFocusChanged: losing focus hides an auto-hide window, otherwise RestoreOpacity
 * shows the form fully opaque while focused and at the stored FloatingOpacity while not.
 * SubstituteItem replaces the hosted window with one wrapping a dropped item, swaps its button on
 * the owning panel and reports the change to the layout manager.
 */
using System.Drawing;
using System.Windows.Forms;
using JetBrains.MelbeTra.ActionManagement;
using JetBrains.MelbeTra.CommonControls;
using JetBrains.MelbeTra.TabControl;
using JetBrains.UI.Interop;

namespace JetBrains.MelbeTra.WindowManagement.Impl
{
  internal class FloatingToolWindow : Form, IToolWindowHolder, IToolControlHolder, IParentProvider, IFocusListener
  {
    public IToolWindow ToolWindow
    {
      get { return myToolWindow; }
      set
      {
        // The outgoing window's flags are read before it is replaced, so a swap keeps the fake and
        // hidden state; its Caption is cleared so only the incoming window holds the shared
        // caption.
        bool fake = false;
        bool hidden = false;
        if (myToolWindow != null)
        {
          myToolWindow.Caption = null;
          Controls.Remove(myToolWindow);
          fake = myToolWindow.IsFake;
          hidden = myToolWindow.Hidden;
        }

        myToolWindow = (ToolWindow) value;
        if (myToolWindow != null)
        {
          // Docking is turned off because LayoutWindow sizes the window to the client rectangle
          // itself.
          myToolWindow.Dock = DockStyle.None;
          Controls.Add(myToolWindow);
          myToolWindow.Caption = myCaption;
          myCaption.Text = myToolWindow.ToolTitle;
          myCaption.Image = myToolWindow.ToolImage;
          myCaption.CanClose = myToolWindow.CanClose;

          // Don't focus HWND
          myToolWindow.TabStop = true;
          myToolWindow.TabIndex = 0;
          myToolWindow.IsFake = fake;
          myToolWindow.Hidden = hidden;
        }
        // Runs even when null was assigned, in which case LayoutWindow does nothing.
        LayoutWindow();
      }
    }

    #region Fields

    private ToolWindow myToolWindow = null;
    private FloatingToolWindowCaption myCaption = null;
    private bool myHasFocus = false;

    #endregion

    #region Construction

    public FloatingToolWindow(ToolWindow toolWindow, Form owner)
    {
      FormBorderStyle = FormBorderStyle.Sizable;
      ControlBox = false;
      ShowInTaskbar = false;
      SetStyle(ControlStyles.Selectable, false);
      SetStyle(ControlStyles.UserMouse, true);
      SetStyle(ControlStyles.AllPaintingInWmPaint, true);
      SetStyle(ControlStyles.DoubleBuffer, true);
      SetStyle(ControlStyles.UserPaint, true);
      Owner = owner;

      // We are still part of the window
      myCaption = new FloatingToolWindowCaption(toolWindow.ToolName, toolWindow.ToolImage, toolWindow.CanClose);
      // The caption has to exist before this assignment, because the setter hands myCaption to the
      // window and then overwrites its text with ToolTitle.
      ToolWindow = toolWindow;

      // Create floating window layout even if the window is empty
      WindowManagerBase.Instance.LayoutManager.UpdateToolWindowLayout(ToolWindow);
    }

    #endregion

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        // Clearing Owner detaches this form from its owner window before disposal.
        Owner = null;
      }
      base.Dispose(disposing);
    }

    public bool HasFocus
    {
      get { return myHasFocus; }
    }

    public double FloatingOpacity
    {
      get { return myToolWindow.FloatingOpacity; }
      set
      {
        SetOpacity(value);
        myToolWindow.FloatingOpacity = value;
      }
    }

    public void RestoreOpacity()
    {
      // Focused gives 1.0, which drops the layered style; unfocused uses the stored value, e.g.
      // 0.6 keeps the form layered at 60% opacity.
      SetOpacity(HasFocus ? 1.0 : myToolWindow.FloatingOpacity);
      myCaption.Refresh();
    }

    public void SetOpacity(double value)
    {
      int styleEx = Win32Declarations.GetWindowLong(Handle, Win32Declarations.GWL_EXSTYLE);

      // Only exactly 1.0 clears WS_EX_LAYERED, and in that branch Opacity itself is left
      // unchanged; every other value sets the layered bit first and then Opacity.
      if (value == 1.0)
      {
        // Clear WS_EX_LAYERED to make the window better handled by windows
        Win32Declarations.SetWindowLong(Handle, Win32Declarations.GWL_EXSTYLE,
          (System.IntPtr) (styleEx & ~Win32Declarations.WS_EX_LAYERED));
      } else
      {
        // Make the window transparent to see the underlying windows
        Win32Declarations.SetWindowLong(Handle, Win32Declarations.GWL_EXSTYLE, 
          (System.IntPtr) (styleEx | Win32Declarations.WS_EX_LAYERED));
        Opacity = value;
      }
    }

    public void OnFocusChanged(System.IntPtr hWnd, bool HasFocus)
    {
      // Repeated notifications with an unchanged focus state are ignored. The parameter named
      // HasFocus hides the property of the same name here.
      if (myHasFocus != HasFocus)
      {
        myHasFocus = HasFocus;
        if (myToolWindow.AutoHide && !myHasFocus)
        {
          HideWindow();
        } else
        {
          RestoreOpacity();
        }

      }
    }

    #region Control Overrides

    /// <summary>
    /// Left empty so the default layout pass does nothing; the child is positioned only by
    /// LayoutWindow on size changes.
    /// </summary>
    protected override void OnLayout(LayoutEventArgs levent)
    {
    }

    protected override void OnSizeChanged(System.EventArgs e)
    {
      base.OnSizeChanged(e);
      LayoutWindow();
    }

    private void LayoutWindow()
    {
      if (myToolWindow != null)
      {
        myToolWindow.SetBounds(ClientRectangle.Left, ClientRectangle.Top, ClientRectangle.Width, ClientRectangle.Height);
      }
    }

    protected override void OnPaintBackground(PaintEventArgs pevent)
    {
      // Don't paint anything, the two children HWND's charge 
      // the whole client area
    }

    #endregion

    #region IToolWindowHolder Members


    public void ShowWindow()
    {
      // Acts only when the state actually changes, and sets Hidden before the form is shown or
      // hidden.
      if (myToolWindow.Hidden)
      {
        myToolWindow.Hidden = false;
        Show();
        Focus();
      }
    }

    public void HideWindow()
    {
      if (!myToolWindow.Hidden)
      {
        myToolWindow.Hidden = true;
        Hide();
      }
    }

    public void RemoveWindow()
    {
      WindowManagerBase.Instance.RemoveToolWindow(this);
      // The tool window is taken out of Controls before Dispose, so disposing the form does not
      // dispose it as a child control.
      Controls.Remove(myToolWindow);
      Close();
      Dispose();
    }

    public void ToggleAutoHide()
    {
      // Not implemented
    }
    #endregion

    #region IToolControlHolder Members

    /// <summary>
    /// Called from the currently embedded (non-floating) tool window on
    /// resize, e.g. when the user drops the null window into the floating
    /// window.
    /// </summary>
    /// <param name="itemOld">Same as <v>myToolWindow</v>.</param>
    /// <param name="itemNew">A new, floating tool window caontaining the
    /// old embedded one.</param>
    public void SubstituteItem(ToolControl itemOld, ToolControl itemNew)
    {
      // The old button is removed from its panel and the new window's button added in its place,
      // so the panel ends up listing the replacement.
      ToolWindowPanel panel = ((ToolWindowButton) ToolWindow.Button).Parent as ToolWindowPanel;
      panel.RemoveButton((ToolWindowButton) ToolWindow.Button);
      ToolWindow = Impl.ToolWindow.New(itemNew);
      panel.AddButton((ToolWindowButton) ToolWindow.Button);

      // Update the layout
      WindowManagerBase.Instance.LayoutManager.SubstituteToolWindow(itemOld as IToolWindow, ToolWindow);
      WindowManagerBase.Instance.LayoutManager.UpdateToolWindowLayout(ToolWindow);
      WindowManagerBase.Instance.UpdateToolWindowFake(ToolWindow);
    }

    public void RemoveItem(ToolControl item)
    {
    }

    #endregion

    #region IParentProvider Members

    public Control GetParent()
    {
      // Returns the owner form, since a top-level form has no WinForms Parent.
      return Owner;
    }

    #endregion
  }
}
