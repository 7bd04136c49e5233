/*
 * Hosts one tool window in a side area managed by an OnSideControl, under its own caption that
 * adds a dock/float toggle to the standard tool window buttons. The ToolWindow setter moves the
 * caption, fake flag and hidden flag from the outgoing window to the incoming one. SubstituteItem
 * uses that setter to swap in a new window while re-registering its button and layout. Showing,
 * hiding, removing and docking are forwarded to the OnSideControl. As a focus listener, it
 * repaints the caption when focus changes and hides the window when focus leaves while it is
 * floating or auto-hidden.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using JetBrains.MelbeTra.CommonControls;


namespace JetBrains.MelbeTra.WindowManagement.Impl
{
  /// <summary>
  /// Tool window shown at Docked property of tool window.
  /// </summary>
  internal class OnSideToolWindow : ControlWithDesiredSize, IToolWindowHolder, IToolControlHolder, IFocusListener
  {
    /// <summary>
    /// Set to true by the constructor; while it is false, losing focus hides the window.
    /// </summary>
    private bool myIsDocked = false;
    public bool IsDocked
    {
      get
      {
        return myIsDocked;
      }
      set
      {
        myIsDocked = value;
      }
    }

    public IToolWindow ToolWindow
    {
      get
      {
        return myToolWindow;
      }
      set
      {
        // The outgoing window's fake and hidden flags carry over so the replacement keeps the same
        // state; with no previous window, both stay false.
        bool realFake = false;
        bool isHidden = false;

        if (myToolWindow != null)
        {
          // The single caption is detached from the old window before the new window takes it.
          myToolWindow.Caption = null;
          Controls.Remove(myToolWindow);
          realFake = myToolWindow.IsFake;
          isHidden = myToolWindow.Hidden;
        }

        // The cast accepts only ToolWindow instances; any other IToolWindow throws
        // InvalidCastException.
        myToolWindow = (ToolWindow) value;
        if (myToolWindow != null)
        {
          myToolWindow.Dock    = DockStyle.Fill;
          Controls.Add(myToolWindow);
          myToolWindow.Caption = myCaption;
          myCaption.Text       = myToolWindow.ToolTitle;
          myCaption.Image      = myToolWindow.ToolImage;
          myCaption.CanClose   = myToolWindow.CanClose;

          myToolWindow.IsFake = realFake;
          myToolWindow.Hidden = isHidden;
        }
      }
    }

    private OnSideControl myOnSideControl = null;

    private OnSideToolWindowCaption myCaption = null;

    private ToolWindow myToolWindow = null;

    private bool myHasFocus = false;

    public OnSideToolWindow(OnSideControl onSideControl, ToolWindow toolWindow)
    {
      // The holder itself cannot take focus, so focus lands in the hosted controls.
      SetStyle(ControlStyles.Selectable, false);

      myOnSideControl = onSideControl;
      // The caption must exist before the ToolWindow setter runs, because the setter attaches it
      // to the window and copies the title, image and close state onto it.
      myCaption = new OnSideToolWindowCaption(toolWindow.ToolName, toolWindow.ToolImage, toolWindow.CanClose);

      ToolWindow = toolWindow;
      IsDocked = true;

      // Registers the window's layout once the window is hosted and marked docked.
      WindowManagerBase.Instance.LayoutManager.UpdateToolWindowLayout(ToolWindow);
    }

    #region IFocusListener implementation

    public bool HasFocus
    {
      get
      {
        return myHasFocus;
      }
    }

    public void OnFocusChanged(System.IntPtr hWnd, bool HasFocus)
    {
      // A notification that repeats the current state is ignored, so there is no extra repaint or
      // hide.
      if (myHasFocus != HasFocus)
      {
        myHasFocus = HasFocus;
        // The caption picks its colors from HasFocus, so it is repainted with the new state.
        myCaption.Refresh();

        if (!myHasFocus)
        {
          // On losing focus, a floating or auto-hide window is hidden, while a docked, pinned
          // window stays open.
          if (!IsDocked || myToolWindow.AutoHide)
          {
            HideWindow();
          }
        }
      }
    }

    #endregion IFocusListener implementation

    #region IToolWindowHolder implementation

    public void ShowWindow()
    {
      // The OnSideControl is asked to show only a hidden window and to hide only a visible one.
      if (ToolWindow.Hidden)
      {
        myOnSideControl.ShowToolWindow(this);
        Refresh();
      }
    }

    public void HideWindow()
    {
      if (!ToolWindow.Hidden)
      {
        myOnSideControl.HideToolWindow(this);
      }
    }

    #endregion IToolWindowHolder implementation

    public void RemoveWindow()
    {
      // The tool window is removed from Controls before Dispose, so disposing this holder does not
      // also dispose the hosted window.
      myOnSideControl.RemoveToolWindow(this);
      Controls.Remove(myToolWindow);
      Dispose();
    }

    public void ToggleDockState()
    {
      myOnSideControl.ToggleDockState(this);
    }

    public override Size CalculateDesiredSize()
    {
      // Always reports and stores a zero desired size.
      return (DesiredSize = new Size(0, 0));
    }

    public void SubstituteItem(ToolControl itemOld, ToolControl itemNew)
    {
      // The old button's panel is captured before the swap, so the new window's button goes into
      // the same panel.
      ToolWindowPanel panel = (((ToolWindowButton) ToolWindow.Button).Parent as ToolWindowPanel);
      panel.RemoveButton((ToolWindowButton) ToolWindow.Button);
      // ToolWindow.New returns itemNew itself if it is already a ToolWindow and wraps it
      // otherwise; the setter then carries the caption and flags over.
      ToolWindow = JetBrains.MelbeTra.WindowManagement.Impl.ToolWindow.New(itemNew);
      panel.AddButton((ToolWindowButton) ToolWindow.Button);

      // The layout manager learns of the substitution first; then the new window's layout and fake
      // state are refreshed.
      WindowManagerBase.Instance.LayoutManager.SubstituteToolWindow(itemOld as IToolWindow, ToolWindow);
      WindowManagerBase.Instance.LayoutManager.UpdateToolWindowLayout(ToolWindow);
      WindowManagerBase.Instance.UpdateToolWindowFake(ToolWindow);
    }

    public void RemoveItem(ToolControl item)
    {}

    public DropType Side
    {
      get
      {
        return myOnSideControl.Side;
      }
    }
  }

  /// <summary>
  /// Caption for side windows: it adds a dock/float toggle after the inherited close, hide and
  /// auto-hide buttons, and it uses active colors while its holder has focus.
  /// </summary>
  internal class OnSideToolWindowCaption : ToolWindowCaption
  {
    public OnSideToolWindowCaption(string name, Image image, bool canClose) : base(name, image, canClose)
    {
      // Toggle Dock
      {
        // leave Dock first to show image always
        Controls.ToggleImageButton toggleDockButton = new Controls.ToggleImageButton(
                                                          FlatStyle.Flat,
                                                          new Image[2] { 
                                 // force ValueOff image to be first
                                                                           JetBrains.MelbeTra.WindowManagement.Controls.ToggleImageButton.GetImage(JetBrains.MelbeTra.WindowManagement.Controls.ToggleImageButton.EImageIndex.IMG_ONSIDE_DOCKED), 
                                                                           JetBrains.MelbeTra.WindowManagement.Controls.ToggleImageButton.GetImage(JetBrains.MelbeTra.WindowManagement.Controls.ToggleImageButton.EImageIndex.IMG_ONSIDE_FLOAT) },
                                                          new string[2] { "Float", "Dock" });
        toggleDockButton.Click += new EventHandler(OnToggleDockState);

        AddButton(toggleDockButton);
      }

      // Size and layout are recomputed after the extra button is added.
      CalculateDesiredSize();
      LayoutControls();
    }

    /// <summary>
    /// The caption sits inside the ToolWindow, which sits inside the OnSideToolWindow, hence
    /// Parent.Parent; the property is null while the caption has no parent.
    /// </summary>
    private OnSideToolWindow myOnSideToolWindow
    {
      get
      {
        if (Parent == null)
        {
          return null;
        }

        return Parent.Parent as OnSideToolWindow;
      }
    }

    private void OnToggleDockState(object sender, System.EventArgs e)
    {
      myOnSideToolWindow.ToggleDockState();
    }

    protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
    {
      // Active caption colors are used only when the caption is attached to a holder that has
      // focus.
      if (myOnSideToolWindow != null && myOnSideToolWindow.HasFocus)
      {
        BackColor = SystemColors.ActiveCaption;
        ForeColor = SystemColors.ActiveCaptionText;
      }
      else
      {
        BackColor = SystemColors.InactiveCaption;
        ForeColor = SystemColors.InactiveCaptionText;
      }

      base.OnPaint(e);
    }
  }
}
