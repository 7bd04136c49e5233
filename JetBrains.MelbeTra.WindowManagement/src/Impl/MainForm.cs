/*
 * Main application window that hosts one OnSidePanel per side, a floating panel, the central
 * control and a status bar, and positions them itself in LayoutControls whenever its size or a
 * panel's desired size changes. Closing first asks SolutionManager to close each open solution and
 * cancels if one refuses. When the application becomes active, a file-system commit is queued
 * through Invocator and runs under a progress window.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Shell.Progress;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.ActionManagement;

using JetBrains.MelbeTra.CommonControls;
using StatusBar = System.Windows.Forms.StatusBar;

namespace JetBrains.MelbeTra.WindowManagement.Impl
{
  public class MainForm : Form 
  {
    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components;

    public StatusBar StatusBar
    {
      get { return myStatusBar; }
    }

    /// <summary>
    /// side is cast to the panel index, which matches the DropType each OnSidePanel was built with.
    /// </summary>
    internal OnSideWindowPanel GetWindowPanel(DropType side)
    {
      return myOnSidePanels[ (int) side ].OnSideWindowPanel;
    }

    #region private & protected properties

    private InternalControl myInternalControl = null;
    private FloatingPanel myFloatingPanel = null;
    private StatusBar myStatusBar = null;
    private OnSidePanel[]	myOnSidePanels;
    /// <summary>
    /// One panel per index 0 to 3, built as DropType values here and read back as ESide values in
    /// LayoutControls.
    /// </summary>
    private static int nSides	= 4;

    #endregion

    internal MainForm( FloatingPanel floatingPanel, InternalControl internalControl)
    {
      this.myOnSidePanels	= new OnSidePanel[ nSides ];
      for( int i = 0; i < nSides; i++ ) {
        this.myOnSidePanels[i] = new OnSidePanel( (DropType) i );
        // Any side panel's desired-size change triggers a full relayout of the form.
        this.myOnSidePanels[i].DesiredSizeChanged += OnToolBarPanelDesiredSizeChanged;
        this.Controls.Add( myOnSidePanels[i] );
      }

      myFloatingPanel					= floatingPanel;
      myInternalControl				= internalControl;

      myFloatingPanel.DesiredSizeChanged	+= OnFloatingPanelPreferredSizeChanged;
      this.Controls.Add( myFloatingPanel );
      this.Controls.Add( myInternalControl );

      // InitializeComponent sets ClientSize, which can lay the form out before the status bar
      // exists; this is why LayoutControls checks myStatusBar for null.
      InitializeComponent();

      ActionManager actionManager = ActionManager.Instance;
      // The main menu is built from the action group registered under MainMenu.
      this.Menu	= actionManager.CreateMainMenu( (IActionGroup) actionManager.GetAction( "MainMenu" ) ); 

      myStatusBar = new StatusBar();
      myStatusBar.Text = "Ready";
      this.Controls.Add( myStatusBar );
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
      if( disposing )
      {
        if (components != null) 
        {
          components.Dispose();
        }
      }
      base.Dispose( disposing );
    }

    #region Windows Form Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
      this.ClientSize = new System.Drawing.Size(408, 350);
      this.Name = "MainForm";
      this.Text = "MelbeTra";
    }
    #endregion

    /// <summary>
    /// Stops at the first solution that refuses: solutions closed before it stay closed, and the
    /// form stays open.
    /// </summary>
    protected override void OnClosing(CancelEventArgs e) {

      // Close all solutions, cancel closing if any of them refuses
      foreach( ISolution solution in SolutionManager.Instance.GetSolutions() ) {
        if( !SolutionManager.Instance.CloseSolution( solution ) ) {
          e.Cancel	= true;
          return;
        }
      }
    }

    #region Activate App

    public void AddToolBar( ESide side, ToolBar toolbar ) {
      myOnSidePanels[ (int) side ].AddToolBar( toolbar );
    }

    /// <summary>
    /// Every side panel is asked, so callers need not know which side holds the toolbar.
    /// </summary>
    public void RemoveToolBar( ToolBar toolbar ) {
      for(int i = 0; i < nSides; i++) {
        myOnSidePanels[ i ].RemoveToolBar( toolbar );
      }
    }
    #endregion

    protected override void OnSizeChanged( EventArgs e ) {
      base.OnSizeChanged( e );
      LayoutControls();
    }

    private void OnToolBarPanelDesiredSizeChanged( IPreferredSize iPreferredSize, Size size ) {
      LayoutControls();
    }

    // must be called only in main thread
    // Executes when MainForm is activated.
    // Occurs when active solution (or application) is changed
    //
    private void OnActivateApp() {
      // Queued instead of run inline, so the commit and its progress window run outside the
      // activation message.
      Invocator.QueueAction( new Shell.Action( SynchronizeWithFileSystem ), ModalityState.EMPTY );
    }

    private static void SynchronizeWithFileSystem() {
      // The progress window is disposed whether the commit returns or throws.
      using( ProgressWindow progressWindow = new ProgressWindow( true ) ) {
        FileSystemTracker.Instance.CommitChanges( progressWindow );
      }
    }

    // must be called only in main thread
    // Executes when MainForm is deactivated
    private void OnDeactivateApp() {
    }

    protected override void WndProc(ref Message m) {
      const int WM_ACTIVATEAPP = 28;
      if( m.Msg == WM_ACTIVATEAPP ) {
        // wParam of WM_ACTIVATEAPP is 1 when the application is being activated and 0 when it
        // loses activation; both cases still reach base.WndProc.
        if( (int) m.WParam == 1) {
          OnActivateApp();
        }
        else {
          OnDeactivateApp();
        }
        base.WndProc (ref m);
      }
      else {
        base.WndProc (ref m);
      }
    }

    /// <summary>
    /// Carves the client rectangle from the outside in: status bar at the bottom, then each side
    /// panel in index order takes a strip from what remains, then the floating panel at the top of
    /// the rest, with the central control below it. Example: a 408x350 client area, a status bar 20
    /// high, a top panel 30 high, a floating panel 25 high and no other panels give the top panel
    /// (0,0,408,30), the floating panel (0,30,408,25) and the central control (0,55,408,275).
    /// </summary>
    private void LayoutControls()
    {
      this.SuspendLayout();

      Rectangle rect = ClientRectangle;

      if( myStatusBar != null ) {
        int nStatusBarHeight = myStatusBar.Height;

        myStatusBar.SetBounds( rect.X, rect.Bottom - nStatusBarHeight, rect.Width, nStatusBarHeight );

        rect.Height		-= nStatusBarHeight;
      }

      for(int i = 0; i < nSides; i++) {
        OnSidePanel panel = myOnSidePanels[ i ];

        Size s = panel.DesiredSize;
        int w = 0;
        int h = 0;
        int x = 0;
        int y = 0;

        // A panel whose desired size is empty gets zero bounds and leaves the rectangle untouched.
        if( !s.IsEmpty ) {
          // Panels handled earlier span the full remaining rectangle, so later panels fit between
          // them.
          switch( (ESide) i ) {
            case ESide.TOP:
              w       = rect.Width;
              h       = s.Height;
              x       = rect.Left;
              y       = rect.Top;

              rect.Y      += h;
              rect.Height -= h;
              break;
            case ESide.BOTTOM:
              w       = rect.Width;
              h       = s.Height;
              x       = rect.Left;
              y       = rect.Bottom - h;

              rect.Height -= h;
              break;
            case ESide.LEFT:
              w       = s.Width;
              h       = rect.Height;
              x       = rect.Left;
              y       = rect.Top;

              rect.X      += w;
              rect.Width  -= w;
              break;
            case ESide.RIGHT:
              w       = s.Width;
              h       = rect.Height;
              x       = rect.Right - w;
              y       = rect.Top;

              rect.Width   -= w;
              break;
          }
        }

        panel.SetBounds( x, y, w, h );
      }

      // Compute floating panel height
      int nFloatingPanelHeight = myFloatingPanel.DesiredSize.Height;
      myFloatingPanel.SetBounds( rect.Left, rect.Top, rect.Width, nFloatingPanelHeight );

      myInternalControl.SetBounds( rect.Left, rect.Top + nFloatingPanelHeight,
                                   rect.Width, rect.Height - nFloatingPanelHeight );

      this.ResumeLayout();
    }

    private void OnFloatingPanelPreferredSizeChanged( IPreferredSize iPreferredSize, Size size ) {
      LayoutControls();
    }
  }
}
