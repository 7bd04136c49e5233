/*
 * Defines the tool window control and a small borderless popup that adjusts a floating window's
 * opacity. ToolWindow wraps a tool item and its control and owns a ToolWindowButton that toggles
 * show and hide through its parent holder. It forwards hide, show, close and removal to whichever
 * IToolWindowHolder is its parent. When Hidden changes, it raises HiddenChanged and updates tool
 * item visibility, and it asks the window manager to refresh its fake state when its content
 * changes. SetOpacityForm binds a 10–100 track bar to the floating window's FloatingOpacity and
 * closes itself when focus leaves it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using JetBrains.MelbeTra.CommonControls;


namespace JetBrains.MelbeTra.WindowManagement.Impl
{
  /// <summary>
  /// Popup that edits the FloatingOpacity of one floating tool window and closes when it loses
  /// focus.
  /// </summary>
  internal class SetOpacityForm : System.Windows.Forms.Form, IFocusListener
  {
    private FloatingToolWindow myToolWindow;

    private TrackBar myOpacityTracker;

    private Label label1;
    private Label label2;
    private Label myOpacity;
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.Container components = null;

    internal SetOpacityForm(FloatingToolWindow toolWindow)
    {
      InitializeComponent();

      myToolWindow = toolWindow;

      myOpacityTracker.ValueChanged += new EventHandler(myOpacityTracker_ValueChanged);
      // The handler is attached before the initial value is set, so a value that differs from the
      // designer's 30 is written back at once. Ceiling rounds up, so 0.305 gives 31, and a value
      // outside the track bar's 10–100 range throws.
      myOpacityTracker.Value = (int) Math.Ceiling(100 * toolWindow.FloatingOpacity);
      myOpacity.Text = myOpacityTracker.Value.ToString() + "%";

      // The form is placed just above the floating window's right edge, or 20 pixels below the
      // window's top if that would go above y = 0, and never left of x = 0. For example, with a
      // window Top of 10 and a form height of 48, the first top is -38, so it becomes 30.
      Show();
      int top = myToolWindow.Top - this.Height;
      if (top < 0)
      {
        top = myToolWindow.Top + 20;
      }
      int left = Math.Max(myToolWindow.Right - this.Width, 0);
      Location = new Point(left, top);
      // Takes focus so the focus listener can close the form once focus moves elsewhere.
      Focus();
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        if (components != null)
        {
          components.Dispose();
        }
      }
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.myOpacityTracker = new System.Windows.Forms.TrackBar();
      this.label1 = new System.Windows.Forms.Label();
      this.label2 = new System.Windows.Forms.Label();
      this.myOpacity = new System.Windows.Forms.Label();
      ((System.ComponentModel.ISupportInitialize)(this.myOpacityTracker)).BeginInit();
      this.SuspendLayout();
      // 
      // myOpacityTracker
      // 
      this.myOpacityTracker.Location = new System.Drawing.Point(0, 0);
      this.myOpacityTracker.Maximum = 100;
      this.myOpacityTracker.Minimum = 10;
      this.myOpacityTracker.Name = "myOpacityTracker";
      this.myOpacityTracker.Size = new System.Drawing.Size(200, 42);
      this.myOpacityTracker.TabIndex = 0;
      this.myOpacityTracker.Value = 30;
      // 
      // label1
      // 
      this.label1.Location = new System.Drawing.Point(8, 32);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(24, 16);
      this.label1.TabIndex = 1;
      this.label1.Text = "10";
      // 
      // label2
      // 
      this.label2.Location = new System.Drawing.Point(168, 32);
      this.label2.Name = "label2";
      this.label2.Size = new System.Drawing.Size(24, 16);
      this.label2.TabIndex = 2;
      this.label2.Text = "100";
      this.label2.TextAlign = System.Drawing.ContentAlignment.TopRight;
      // 
      // myOpacity
      // 
      this.myOpacity.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
      this.myOpacity.Location = new System.Drawing.Point(72, 32);
      this.myOpacity.Name = "myOpacity";
      this.myOpacity.Size = new System.Drawing.Size(56, 16);
      this.myOpacity.TabIndex = 3;
      this.myOpacity.Text = "Opacity %";
      this.myOpacity.TextAlign = System.Drawing.ContentAlignment.TopCenter;
      // 
      // SetOpacityForm
      // 
      this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
      this.ClientSize = new System.Drawing.Size(200, 48);
      this.ControlBox = false;
      this.Controls.Add(this.myOpacity);
      this.Controls.Add(this.label2);
      this.Controls.Add(this.label1);
      this.Controls.Add(this.myOpacityTracker);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
      this.MaximizeBox = false;
      this.Name = "SetOpacityForm";
      this.ShowInTaskbar = false;
      this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
      this.Text = "SetOpacityForm";
      ((System.ComponentModel.ISupportInitialize)(this.myOpacityTracker)).EndInit();
      this.ResumeLayout(false);

    }
    #endregion

    private void myOpacityTracker_ValueChanged(object sender, EventArgs e)
    {
      // Converts the track bar's percent to an opacity fraction, so 45 becomes 0.45.
      myToolWindow.FloatingOpacity = myOpacityTracker.Value / 100.0;
      myOpacity.Text = myOpacityTracker.Value.ToString() + "%";
    }

    #region IFocusListener implementation

    public void OnFocusChanged(System.IntPtr hWnd, bool HasFocus)
    {
      // Closes on any notification that leaves focus outside this form and its children, whatever
      // hWnd is.
      if (!ContainsFocus)
      {
        Close();
      }
    }

    #endregion IFocusListener implementation
  }

  /// <summary>
  /// Tool window, which is a container for tab windows.
  /// </summary>
  internal class ToolWindow : NamedToolControl, IToolWindow
  {
    public FloatingToolWindow FloatingToolWindow
    {
      get
      {
        return Parent as FloatingToolWindow;
      }
    }

    public IToolWindowHolder OnSideToolWindow
    {
      get
      {
        return Parent as IToolWindowHolder;
      }
    }


    /// <summary>
    /// A fraction where 0.3 means 30%; the setter only stores the value.
    /// </summary>
    private double myFloatingOpacity = 0.3;

    public double FloatingOpacity
    {
      get
      {
        return myFloatingOpacity;
      }
      set
      {
        myFloatingOpacity = value;
      }
    }

    /// <summary>
    /// Cached by BeginRemoveFromParent so EndRemoveFromParent can still reach the holder after the
    /// parent changes.
    /// </summary>
    private IToolWindowHolder     myHolder     = null;

    protected bool myAutoHide = false;

    private bool myIsFake                    = false;

    private ToolWindowButton myButton = null;

    public ToolWindow(ToolItem toolItem, ToolControl toolControl)
    {
      // A NamedToolControl passed without a tool item is unwrapped into its inner item and
      // control.
      NamedToolControl namedControl = toolControl as NamedToolControl;
      if (toolItem == null && namedControl != null)
      {
        toolItem = namedControl.ToolItem;
        toolControl = namedControl.ToolControl;
      }

      InternalConstruct(null, toolItem, toolControl);

      // Clicking the window's button toggles its visibility through the parent holder.
      myButton = new ToolWindowButton(this);
      myButton.Click += new EventHandler(OnButtonClick);
    }

    public event EventHandler ToolTileChanged;

    protected override void OnTitleChanged(string newValue)
    {
      base.OnTitleChanged(newValue);

      if (ToolTileChanged != null)
      {
        ToolTileChanged(this, EventArgs.Empty);
      }
    }

    /// <summary>
    /// Returns the control itself if it is already a ToolWindow. Otherwise it unwraps a named
    /// control, releasing it after reading its item and inner control, and builds a new window
    /// around them.
    /// </summary>
    public static ToolWindow New(ToolControl control)
    {
      ToolWindow newToolWindow = control as ToolWindow;
      if (newToolWindow != null)
      {
        return newToolWindow;
      }

      ToolItem oldToolItem = null;
      ToolControl oldToolControl = control;

      NamedToolControl namedControl = oldToolControl as NamedToolControl;
      if (namedControl != null)
      {
        oldToolControl = namedControl.ToolControl;
        oldToolItem    = namedControl.ToolItem;
        namedControl.ReleaseAll();
      }
      return new ToolWindow(oldToolItem, oldToolControl);
    }

    private void OnButtonClick(object sender, EventArgs e)
    {
      // The parent must be an IToolWindowHolder here; a click hides a visible window and shows a
      // hidden one.
      IToolWindowHolder holder = Parent as IToolWindowHolder;
      if (!Hidden)
      {
        holder.HideWindow();
      }
      else
      {
        holder.ShowWindow();
      }
    }

    public override void BeginRemoveFromParent()
    {
      myButton.RemoveFromParent();
      myHolder = Parent as IToolWindowHolder;
    }

    public override void EndRemoveFromParent()
    {
      myHolder.RemoveWindow();
      myHolder = null;
    }

    public override void SubstituteItem(ToolControl itemOld, ToolControl itemNew)
    {
      // A wrapper window adopts the named control's type, item and inner control. Any other window
      // sets new content, unwrapping a wrapper or placing a non-wrapper in a ToolPanel.
      RemoveToolControl();
      NamedToolControl namedControl = itemNew as NamedToolControl;
      if (Type == NamedToolControl.EType.WRAPPER && namedControl != null)
      {
        myType      = namedControl.Type;
        ToolItem    = namedControl.ToolItem;
        myToolControl = namedControl.ToolControl;

        LayoutControls();
      }
      else
      {
        ToolControl newToolControl = itemNew;
        if (namedControl != null)
        {
          if (namedControl.Type == NamedToolControl.EType.WRAPPER)
          {
            newToolControl = namedControl.ToolControl;
          }
          else
          {
            newToolControl = ToolPanel.New(itemNew);
          }
        }
        SetToolControl(newToolControl);
      }

      // The button text and image, the caption's close state and the parent's active control are
      // then refreshed to match the new content.
      if (myButton != null)
      {
        myButton.Text  = ToolName;
        myButton.Image = ToolImage;
      }

      ToolWindowCaption caption = Caption as ToolWindowCaption;
      if (caption != null)
      {
        caption.CanClose = CanClose;
      }

      ContainerControl cont = Parent as ContainerControl;
      if (cont != null)
      {
        cont.ActiveControl = ToolControl;
      }
    }

    public override void DropItemFloating(Point screenPoint, Keys modifierKeys)
    {
      if (FloatingToolWindow != null)
      {
        // Moves the floating window by the drag offset: a drag that starts at (100,100) and drops
        // at (130,90) moves a window at (400,300) to (430,290).
        Point oldScreenPoint          = BeginDragPoint;
        Point oldFloatingToolWindowPoint = FloatingToolWindow.Location;
        ResetFloatingPresentation();
        Point newFloatingToolWindowPoint = new Point(screenPoint.X - oldScreenPoint.X + oldFloatingToolWindowPoint.X,
                                                     screenPoint.Y - oldScreenPoint.Y + oldFloatingToolWindowPoint.Y);
        FloatingToolWindow.Location = newFloatingToolWindowPoint;
      }
      else
      {
        base.DropItemFloating (screenPoint, modifierKeys);
      }
    }

    public bool AutoHide
    {
      get
      {
        return myAutoHide;
      }
      set
      {
        // Turning auto-hide on hides the window at once; turning it off leaves visibility
        // unchanged.
        myAutoHide = value;

        // Pin after Hide
        if (myAutoHide)
        {
          Holder.HideWindow();
        }

      }
    }

    public void OnClose()
    {
      // A tool can veto closing through RaiseClosing; a window without a tool item skips that
      // check.
      if (ToolItem != null)
      {
        ToolBase toolBase = ToolItem.Tool;
        if (!toolBase.RaiseClosing())
        {
          return;
        }
      }

      // A tab window removes its own tool; other types remove every collected tool item except the
      // window's own item.
      if (Type == EType.TAB)
      {
        WindowManagerBase.Instance.RemoveTool(ToolItem.Tool);
      }
      else
      {
        System.Collections.ArrayList tmpList = new System.Collections.ArrayList();
        GetToolItems(tmpList);

        if (ToolItem != null)
        {
          tmpList.Remove(ToolItem);
        }

        // Items are removed from the front of a local copy, so changes to the window's contents
        // during RemoveTool do not alter the loop.
        while (tmpList.Count > 0)
        {
          WindowManagerBase.Instance.RemoveTool((tmpList[0] as ToolItem).Tool);
          tmpList.RemoveAt(0);
        }
      }
    }

    public override void ShowControl()
    {
      Holder.ShowWindow();
    }

    #region IToolWindow implementation

    public bool IsFake
    {
      get
      {
        return myIsFake;
      }
      set
      {
        myIsFake = value;
      }
    }

    public IToolWindowHolder Holder
    {
      get
      {
        return Parent as IToolWindowHolder;
      }
    }

    public IToolWindowButton Button
    {
      get
      {
        return myButton;
      }
    }

    public override bool Hidden
    {
      get
      {
        return base.Hidden;
      }
      set
      {
        // Only a real change fires HiddenChanged and updates tool item visibility; setting the
        // same value again does nothing.
        if (base.Hidden != value)
        {
          base.Hidden = value;

          // Raise HiddenChanged event
          if (myHiddenChanged != null)
          {
            myHiddenChanged(this);
          }

          UpdateToolItemVisible();
        }
      }
    }

    private HiddenChangedHandler myHiddenChanged = null;

    public event HiddenChangedHandler HiddenChanged
    {
      add
      {
        myHiddenChanged += value;
      }
      remove
      {
        myHiddenChanged -= value;
      }
    }

    #endregion IToolWindow implementation

    public override void EndRemoveItem(ToolControl item)
    {
      base.EndRemoveItem(item);

      // After an item is removed, the window's fake state is refreshed and its container makes
      // this window the active control.
      WindowManagerBase.Instance.UpdateToolWindowFake(this);

      ContainerControl cont = Parent as ContainerControl;
      if (cont != null)
      {
        cont.ActiveControl = this;
      }
    }

    internal override void SetToolControl(ToolControl itemNew)
    {
      base.SetToolControl(itemNew);
      // The fake state is refreshed only while a holder hosts the window.
      if (Holder != null)
      {
        WindowManagerBase.Instance.UpdateToolWindowFake(this);
      }
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        // Disposing unregisters the window's layout from the layout manager.
        WindowManagerBase.Instance.LayoutManager.RemoveToolWindowLayout(this);
      }
      base.Dispose(disposing);
    }

    protected override void UpdateToolItemVisible()
    {
      // The tool item counts as visible only when the control is both visible and not hidden.
      SetToolItemVisible(Visible && (!Hidden));
      base.UpdateToolItemVisible();
    }
  }
}
