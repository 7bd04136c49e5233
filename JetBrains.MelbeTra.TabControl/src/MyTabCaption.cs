/*
 * A tab header control that hosts the page's caption control and a close button, tracks whether
 * its page is the selected one, and paints a themed tab background. The constructor subscribes to
 * the tab control's selection and page add/remove events, to the caption's size changes and to a
 * focus listener, and Dispose removes each of them. The owning tab control places it through
 * Update, which lays out the children, while CalculateDesiredSize reports the width needed.
 * Clicking, focusing or opening the context menu selects the page and moves focus into its
 * content. The nested close button shows three image states and closes the page on a left click.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using JetBrains.MelbeTra.ActionManagement;
using JetBrains.MelbeTra.CommonControls;
using JetBrains.MelbeTra.Resources;
using JetBrains.MelbeTra.Util;
using JetBrains.UI.Interop;
using OPaC.uxTheme;

namespace JetBrains.MelbeTra.TabControl
{
  internal class MyTabCaption : ControlWithDesiredSize, IDataProvider, IContextMenuProvider
  {
    /// <summary>
    /// Pixels kept between the caption and the close button, and added to the desired width when
    /// the button is hidden.
    /// </summary>
    private const int GAP = 2;

    private bool myIsActive = false;
    /// <summary>
    /// True only while this caption's page is active and keyboard focus is on the tab control's own
    /// window handle; OnFocusChanged compares it with the last painted state.
    /// </summary>
    public bool DrawFocusRect
    {
      get
      {
        return myIsActive && Win32Declarations.GetFocus() == myTabControl.Handle;
      }
    }

    public MyTabCaption(TabControlX tabControl, ITabPage tabPage)
    {
      SetStyle (ControlStyles.StandardClick, true);
      SetStyle (ControlStyles.SupportsTransparentBackColor, true);
      SetStyle (ControlStyles.UserPaint, true);
      SetStyle (ControlStyles.AllPaintingInWmPaint, true);
      SetStyle (ControlStyles.StandardDoubleClick, false);
      // Being selectable lets the caption take focus, which OnGotFocus turns into selecting the
      // page.
      SetStyle (ControlStyles.Selectable, true);
      SetStyle (ControlStyles.EnableNotifyMessage, true);
      TabStop = true;

      myTabPage = tabPage;
      myTabControl = tabControl;
      myCaptionControl = tabPage.TabCaption;
      myCaptionControl.DesiredSizeChanged += new PreferredSizeHandler(OnCaptionSizeChanged);

      myTabControl.SelectedPageChanged += new EventHandler(OnSelectedPageChanged);
      myTabControl.TabPageAdded += new TabPageEventHandler(OnTabPageAdded);
      myTabControl.TabPageRemoved += new TabPageEventHandler(OnTabPageRemoved);

      Font = myTabControl.Font;
      myCloseButton = new CloseTabButton();
      myCloseButton.Click += new EventHandler(OnCloseClick);
      Controls.Add(myCloseButton);

      Controls.Add(myCaptionControl.Control);
      myCaptionControl.Control.Click += new EventHandler(OnControlClick);
      // Starts with zero size until Update gives it real bounds.
      SetBounds(0, 0, 0, 0);

      // Parents the native window directly to the tab control's handle; Dispose resets the parent
      // to zero.
      Win32Declarations.SetParent(Handle, tabControl.Handle);

      BringToFront();

      // Focus changes anywhere repaint the caption only when the focus rectangle it last drew no
      // longer matches DrawFocusRect.
      FocusManager.Instance.AddListener(new FocusManager.FocusChangedHandler(OnFocusChanged));
    }

    private TabControlX myTabControl;
    private ITabPage myTabPage;

    private CloseTabButton myCloseButton;
    private ITabCaption myCaptionControl;

    /// <summary>
    /// Runs for any removed page, because a removal can change which page is selected.
    /// </summary>
    void OnTabPageRemoved(ITabControl tabControl, ITabPage tabPage)
    {
      myIsActive = (myTabPage == myTabControl.SelectedPage);
      CalculateDesiredSize();
    }

    /// <summary>
    /// Only an addition of this caption's own page changes its size.
    /// </summary>
    void OnTabPageAdded(ITabControl tabControl, ITabPage tabPage)
    {
      if (myTabPage == tabPage)
        CalculateDesiredSize();
    }

    void OnSelectedPageChanged(object sender, EventArgs e)
    {
      myIsActive = (myTabPage == myTabControl.SelectedPage);
      CalculateDesiredSize();
    }

    /// <summary>
    /// Whether the last themed background paint drew the focus rectangle.
    /// </summary>
    bool myFocusDrawn = false;

    void OnFocusChanged(IntPtr hWnd, bool HasFocus)
    {
      if (DrawFocusRect != myFocusDrawn)
        Invalidate();
    }

    void OnCaptionSizeChanged(IPreferredSize iPreferredSize, Size size)
    {
      CalculateDesiredSize();
    }

    void OnCloseClick(object sender, EventArgs e)
    {
      Logger.LogMessage("On Tab close click ");
      myTabControl.ClosePage(myTabPage);
    }

    protected override void OnClick(EventArgs e)
    {
      SelectPage();
    }

    void OnControlClick(object sender, EventArgs e)
    {
      SelectPage();
    }

    private void SelectPage()
    {
      myTabControl.SelectedPage = myTabPage;
      // Focus moves on into the page content, so the caption itself holds focus only briefly.
      ControlUtil.FocusControl(myTabPage.TabContent, true);
    }

    protected override void OnGotFocus(EventArgs e)
    {
      SelectPage();
    }

    /// <summary>
    /// The close button appears only on the active page, and only if that page can be closed.
    /// </summary>
    private bool ShowCloseButton
    {
      get
      {
        return myTabPage.CanClose && myIsActive;
      }
    }

    protected override void OnLayout(LayoutEventArgs levent)
    {
      // overriding anything causes a lot of stack overflows (DIY).
      // but it is neccessary to cancel derected behavior
    }

    protected override void OnResize(EventArgs eventargs)
    {
      base.OnResize (eventargs);
      // Insets the caption by one pixel; when Update resizes the control, its later caption bounds
      // at (0,0) replace these.
      ControlUtil.SetControlBounds(myCaptionControl.Control, new Point(1,1), new Size(Width - 1, Height - 1));
    }

    /// <summary>
    /// Example: for a 100x20 rect with the close button shown, the button sits at x = 80 as a 20x20
    /// square and the caption gets 80 - 2 = 78 pixels; without the button the caption gets all 100.
    /// The closing CalculateDesiredSize call also moves a button that should not show out of sight.
    /// </summary>
    public void Update(Rectangle rect, bool isActive)
    {
      myIsActive = isActive;
      ControlUtil.SetControlBounds(this, rect.Location, rect.Size);

      // width for the caption
      int width = rect.Width;

      if (ShowCloseButton)
      {
        // icon is a square with a = height
        ControlUtil.SetControlBounds(myCloseButton, new Point(rect.Width - rect.Height, 0), new Size(rect.Height, rect.Height));

        // width for the caption control
        width = myCloseButton.Left - GAP;
      }
      ControlUtil.SetControlBounds(myCaptionControl.Control, new Point(0, 0), new Size(width , rect.Height));

      CalculateDesiredSize();
    }

    private void HideCloseButton()
    {
      // Hidden by zero size at (-1,-1) rather than by Visible.
      myCloseButton.SetBounds(-1, -1, 0, 0, BoundsSpecified.All);
    }

    /// <summary>
    /// Example: a caption wanting 60x16 yields 76x16 when the close button is shown (a 16-pixel
    /// square is added) and 62x16 otherwise.
    /// </summary>
    public override Size CalculateDesiredSize()
    {
      Size size = myCaptionControl.DesiredSize;

      if (ShowCloseButton)
      {
        size.Width += size.Height;
      }
      else
      {
        HideCloseButton();
        size.Width += GAP;
      }

      return DesiredSize = size;
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        // A new delegate for the same method and target compares equal, so this removes the
        // listener added in the constructor.
        FocusManager.Instance.RemoveListener(new FocusManager.FocusChangedHandler(OnFocusChanged));
        Win32Declarations.SetParent(Handle, IntPtr.Zero);
        myCloseButton.Click -= new EventHandler(OnCloseClick);
        myCaptionControl.Control.Click -= new EventHandler(OnControlClick);
        myCaptionControl.DesiredSizeChanged -= new PreferredSizeHandler(OnCaptionSizeChanged);
        Controls.Remove(myCaptionControl.Control);
        myTabControl.SelectedPageChanged -= new EventHandler(OnSelectedPageChanged);
        myTabControl.TabPageAdded -= new TabPageEventHandler(OnTabPageAdded);
        myTabControl.TabPageRemoved -= new TabPageEventHandler(OnTabPageRemoved);
        myCloseButton.Dispose();
      }
      base.Dispose (disposing);
    }

    protected override void OnPaintBackground(PaintEventArgs e)
    {
      if (myTabControl.UseXPTheme)
      {
        // The HDC is released when the using block ends, before the focus rectangle is drawn
        // through Graphics, because Graphics drawing is not allowed while its HDC is held.
        using (HdcCookie cookie = new HdcCookie(e.Graphics))
        {
          const int overlap = 5;
          // Extends the theme part 5 pixels past every edge, so a 100x20 control gives
          // (-5,-5,110,30) and the part's outer borders fall outside the control.
          Rectangle  rcButton = new Rectangle(-overlap, -overlap, Width + 2*overlap, Height + 2*overlap);
          Wrapper.DrawBackground("TAB", "TOPTABITEM", myIsActive ? "SELECTED" : "NORMAL", cookie.Hdc,
            rcButton.X, rcButton.Y, rcButton.Width, rcButton.Height, 0, 0, Width, Height);
        }

        bool drawFocusRect = DrawFocusRect;

        if (drawFocusRect)
          ControlPaint.DrawFocusRectangle(e.Graphics, new Rectangle(new Point(0, 0), Size));

        // Records what was painted so OnFocusChanged can repaint only when the focus rectangle
        // state changes.
        myFocusDrawn = drawFocusRect;
        return;
      }
      base.OnPaintBackground(e);
    }

    /// <summary>
    /// A context-menu request selects this page first, so tab actions apply to it, and returns the
    /// caption as the menu provider; unknown constants give null.
    /// </summary>
    public object GetData(IDataConstant dataConstant)
    {
      if (dataConstant == TabControlDataConstants.TAB_CONTROL)
        return myTabControl;

      if (dataConstant == ActionManager.CONTEXT_MENU_ID_DATA_CONSTANT)
      {
        SelectPage();
        return this ;
      }

      return null;
    }

    public Control Control
    {
      get
      {
        return this;
      }
    }

    public string GetContextMenuId(Point mousePosition)
    {
      // The same menu ID is returned wherever the mouse is.
      return "TabActions";
    }

    /// <summary>
    /// Asked from the keyboard: the menu opens below the caption.
    /// </summary>
    public string GetContextMenuId(out Point menuPosition)
    {
      menuPosition = new Point(0, Height);
      return GetContextMenuId(menuPosition);
    }

    /// <summary>
    /// A panel that draws one of three close images and tracks whether the pointer is inside it and
    /// which button was pressed.
    /// </summary>
    private class CloseTabButton : Panel, ITooltipProvider
    {
      /// <summary>
      /// Loaded once for the type from the resources Close{name}.gif in this assembly.
      /// </summary>
      private static readonly Image IMG_NORMAL = LoadImage("Normal");
      private static readonly Image IMG_RAISED = LoadImage("Raised");
      private static readonly Image IMG_PUSHED = LoadImage("Pushed");

      private static Image LoadImage(string name)
      {
        return ResourceLoader.GetImage (string.Format ("Close{0}.gif", name), Assembly.GetExecutingAssembly ());
      }

      private Image myImage = IMG_NORMAL;
      private bool myMouseOver = false;
      private MouseButtons myMouseButton = MouseButtons.None;

      public CloseTabButton()
      {
        SetStyle (ControlStyles.UserPaint, true);
        SetStyle (ControlStyles.UserMouse, true);
        SetStyle (ControlStyles.AllPaintingInWmPaint, true);
        SetStyle (ControlStyles.DoubleBuffer, true);
        SetStyle (ControlStyles.StandardClick, true);
        SetStyle (ControlStyles.Selectable, false);
        SetStyle (ControlStyles.SupportsTransparentBackColor, true);

        BackColor = Color.Transparent;
      }

      protected override void OnPaint(PaintEventArgs e)
      {
        // Centers the unscaled image: a 20x20 button with a 9x9 image draws at (5,5), since 11/2
        // is 5 in integer division.
        int xpos = (Width - myImage.Width)/2;
        int ypos = (Height - myImage.Height)/2;
        e.Graphics.DrawImageUnscaled(myImage, xpos, ypos);
      }

      /// <summary>
      /// Pushed only while the left button is held and the pointer is over the button, raised when
      /// hovering otherwise, normal when outside; it repaints only when the image changes.
      /// </summary>
      private void UpdateImage()
      {
        Image image;
        if (myMouseButton == MouseButtons.Left)
        {
          image = myMouseOver ? IMG_PUSHED : IMG_NORMAL;
        }
        else
        {
          image = myMouseOver ? IMG_RAISED : IMG_NORMAL;
        }
    
        if (myImage != image)
        {
          myImage = image;
          Invalidate();
        }
      }

      /// <summary>
      /// A first left press counts as being over the button and shows the pushed image; the field
      /// then records whichever button was pressed last.
      /// </summary>
      protected override void OnMouseDown (MouseEventArgs e)
      {
        base.OnMouseDown (e);

        if (myMouseButton == MouseButtons.None && e.Button == MouseButtons.Left)
        {
          myMouseOver = true;
          myMouseButton = e.Button;
          UpdateImage();
        }

        myMouseButton = e.Button;
      }

      protected override void OnMouseUp(MouseEventArgs e)
      {
        base.OnMouseUp (e);
        // Releasing the button pressed last resets the state; releasing another keeps mouse
        // capture so later moves and the tracked release still reach this control.
        if (e.Button == myMouseButton)
        {
          myMouseOver = false;
          myMouseButton = MouseButtons.None;
          UpdateImage();
        }
        else
        {
          Capture = true;
        }
      }

      protected override void OnMouseMove(MouseEventArgs e)
      {
        base.OnMouseMove (e);
        // Pointer tests use client coordinates, so moves seen during capture outside the bounds
        // switch the image back to normal.
        bool mouseOver = ClientRectangle.Contains(new Point(e.X, e.Y));
        if (mouseOver != myMouseOver)
        {
          myMouseOver = mouseOver;
          UpdateImage();
        }
      }

      protected override void OnMouseEnter(EventArgs e)
      {
        base.OnMouseEnter (e);
        myMouseOver = true;
        UpdateImage();
      }

      protected override void OnMouseLeave(EventArgs e)
      {
        myMouseOver = false;
        UpdateImage();
      }

      protected override void OnClick(EventArgs e)
      {
        // Raises Click, and so OnCloseClick, only when the tracked button is the left one, so
        // other buttons do not close the tab.
        if (myMouseButton == MouseButtons.Left)
          base.OnClick (e);
      }

      #region ITooltipProvider Members

      /// <summary>
      /// Appends the shortcuts of the WindowManager.RemoveTool action in parentheses when that
      /// action exists and has a non-empty shortcut string.
      /// </summary>
      public ITooltipInfo GetTooltip(Point point)
      {
        string tooltip = "Close";

        IExecutableAction action = ActionManager.Instance.GetAction("WindowManager.RemoveTool") as IExecutableAction;
        if (action != null)
        {
          string shortcuts = ActionManager.Instance.GetShortcutsString(action);
          if (shortcuts != null && shortcuts != string.Empty)
            tooltip += " (" + shortcuts + ")";
        }

        return new ToolTipInfo(tooltip, this);
      }

      #endregion
    }

  }
}
