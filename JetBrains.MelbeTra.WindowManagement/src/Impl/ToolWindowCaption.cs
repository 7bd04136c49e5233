/*
 * Caption bars for tool windows. ToolWindowCaption builds the standard buttons: an optional close
 * button kept at index 0, plus hide and auto-hide toggles. It sizes itself from the system's tool
 * window caption metrics and routes clicks to the ToolWindow it sits in or to that window's
 * holder. FloatingToolWindowCaption adds a set-opacity button that opens SetOpacityForm for its
 * floating window, and paints active colors while that window has focus.
 */
using System;
using System.Drawing;
using System.Windows.Forms;


namespace JetBrains.MelbeTra.WindowManagement.Impl
{
  internal class ToolWindowCaption : Controls.ToolCaption
  {
    public bool CanClose
    {
      get
      {
        return myCanClose;
      }
      set
      {
        myCanClose = value;
        // The close button is created once and reused. It is inserted at index 0 only if absent,
        // so setting true twice adds it once, while setting false removes it but keeps the
        // instance.
        if (myCanClose)
        {
          if (myCloseButton == null)
          {
            myCloseButton = new Controls.ToggleImageButton(
                                FlatStyle.Flat,
                                new Image[1] { JetBrains.MelbeTra.WindowManagement.Controls.ToggleImageButton.GetImage(JetBrains.MelbeTra.WindowManagement.Controls.ToggleImageButton.EImageIndex.IMG_CLOSE) },
                                new string[1] { "Close" });
            myCloseButton.Click += new EventHandler(OnClose);
          }
          if (!Controls.Contains(myCloseButton))
          {
            InsertButton(0, myCloseButton);
            CalculateDesiredSize();
          }
        }
        else
        {
          if (myCloseButton != null && Controls.Contains(myCloseButton))
          {
            RemoveButton(myCloseButton);
          }
        }
        // Controls are laid out again on every set, even when nothing changed.
        LayoutControls();
      }
    }

    protected bool myCanClose = false;

    protected Controls.ToggleImageButton myCloseButton = null;

    public ToolWindowCaption(string name, Image image, bool canClose) : base(name, image)
    {
      // CanClose is applied before the hide and auto-hide buttons exist, and the close button sits
      // at index 0 in either case.
      CanClose = canClose;

      // Hide
      {
        Controls.ToggleImageButton hideButton = new Controls.ToggleImageButton(
                                                    FlatStyle.Flat,
                                                    new Image[1] { JetBrains.MelbeTra.WindowManagement.Controls.ToggleImageButton.GetImage(JetBrains.MelbeTra.WindowManagement.Controls.ToggleImageButton.EImageIndex.IMG_MIN) },
                                                    new string[1] { "Hide" });
        hideButton.Click += new EventHandler(OnHide);

        AddButton(hideButton);
      }

      // Auto Hide
      {
        Controls.ToggleImageButton toggleAutoHideButton = new Controls.ToggleImageButton(
                                                              FlatStyle.Flat,
                                                              new Image[2] { 
                                   // force ValueOff image to be first
                                                                             JetBrains.MelbeTra.WindowManagement.Controls.ToggleImageButton.GetImage(JetBrains.MelbeTra.WindowManagement.Controls.ToggleImageButton.EImageIndex.IMG_PINNED),
                                                                             JetBrains.MelbeTra.WindowManagement.Controls.ToggleImageButton.GetImage(JetBrains.MelbeTra.WindowManagement.Controls.ToggleImageButton.EImageIndex.IMG_AUTOHIDE) },
                                                              new string[2] { "Auto Hide", "Pin" });
        toggleAutoHideButton.Click += new EventHandler(OnToggleAutoHide);

        AddButton(toggleAutoHideButton);
      }
    }

    public override Size CalculateDesiredSize()
    {
      // Caption height and button height come from the system's tool window caption metrics on
      // each call.
      myDesiredHeight  = SystemInformation.ToolWindowCaptionHeight;
      myButtonHeight   = SystemInformation.ToolWindowCaptionButtonSize.Height;
      return base.CalculateDesiredSize();
    }

    /// <summary>
    /// The caption sits directly in its ToolWindow, and the holder is that window's parent, one
    /// level up.
    /// </summary>
    protected ToolWindow ToolWindow
    {
      get
      {
        return Parent as ToolWindow;
      }
    }

    protected IToolWindowHolder Holder
    {
      get
      {
        return Parent.Parent as IToolWindowHolder;
      }
    }

    protected virtual void OnHide(object sender, System.EventArgs e)
    {
      Holder.HideWindow();
    }

    protected virtual void OnToggleAutoHide(object sender, System.EventArgs e)
    {
      // Switching AutoHide to true also hides the window, through the ToolWindow setter.
      ToolWindow.AutoHide = !ToolWindow.AutoHide;
    }

    protected virtual void OnClose(object sender, System.EventArgs e)
    {
      ToolWindow.OnClose();
    }
  }

  internal class FloatingToolWindowCaption : ToolWindowCaption
  {
    public FloatingToolWindowCaption(string name, Image image, bool canClose) : base(name, image, canClose)
    {
      // Set Opacity
      {
        Controls.ToggleImageButton setOpacityButton = new Controls.ToggleImageButton(
                                                          FlatStyle.Flat,
                                                          new Image[1] { JetBrains.MelbeTra.WindowManagement.Controls.ToggleImageButton.GetImage(JetBrains.MelbeTra.WindowManagement.Controls.ToggleImageButton.EImageIndex.IMG_SET_OPACITY) },
                                                          new string[1] { "Set opacity" });
        setOpacityButton.Click += new EventHandler(OnSetOpacity);

        AddButton(setOpacityButton);
      }

      // Size and layout are recomputed after the opacity button is added.
      CalculateDesiredSize();
      LayoutControls();
    }

    private FloatingToolWindow myFloatingToolWindow
    {
      get
      {
        if (Parent == null)
        {
          return null;
        }

        // The path runs from caption to ToolWindow to FloatingToolWindow; the property is null
        // while the caption has no parent.
        return Parent.Parent as FloatingToolWindow;
      }
    }

    private void OnSetOpacity(object sender, System.EventArgs e)
    {
      // Each click opens a new popup that positions, shows and focuses itself in its constructor
      // and closes once focus leaves it.
      SetOpacityForm soForm = new SetOpacityForm(myFloatingToolWindow);
      soForm.Show();
    }

    protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
    {
      // Active colors are used only while the enclosing floating window has focus.
      if (myFloatingToolWindow != null && myFloatingToolWindow.HasFocus)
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
