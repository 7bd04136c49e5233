/*
 * Implements UIManager inside Visual Studio: Win32 calls give the focused window, the working area
 * and whether the application is in front, and one form per type is cached for reuse. A CBT hook
 * feeds four window events, which are passed on to this class's own subscribers. Init has to run
 * before members that use shell services, the hook, the timers or the find-results panel: it
 * fetches those services, builds the panel and its tool window, and starts a status timer that
 * writes memory usage into the status bar. In internal mode a memory tracker reports full garbage
 * collections, which show briefly in the status bar. Dispose takes down the hook, the timers and
 * the tracker.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml;
using JetBrains.MelbeTra.CodeInsight.QuickFixes;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.Lookup;
using JetBrains.MelbeTra.Shell.VS;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.VSIP.Helper;
 
using JetBrains.MelbeTra;
using JetBrains.MelbeTra.Settings;
using JetBrains.MelbeTra.Tips;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.UI;

using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.UI.Hooks;
using JetBrains.MelbeTra.Shell;
using EnvDTE;
using JetBrains.UI.Interop;
using JetBrains.UI.RichText;
using JetBrains.MelbeTra.Resources;
using Shell = JetBrains.MelbeTra.Shell;
using StatusBar = JetBrains.MelbeTra.Shell.StatusBar;
using NativeMethods = Microsoft.VisualStudio.VSIP.NativeMethods;

namespace MelbeTra {
internal class VSUIManager : UIManager, IXmlConfigurable {
    /// <summary>
    /// Milliseconds a full-collection message stays in the status bar before the hide timer's tick
    /// clears it, so about three seconds.
    /// </summary>
    private const int HIDE_COLLECTION_CAPTION_TIMER_INTERVAL = 3000;
    /// <summary>
    /// The status tick fires every 500 ms, so the memory text can refresh twice a second while the
    /// bar reads "Ready".
    /// </summary>
    private const int STATUS_TIMER_INTERVAL = 500;

    /// <summary>
    /// Caches one form per Type. GetForm fills it on the first request for a type and returns that
    /// same instance afterwards.
    /// </summary>
    private SingletonInstanceCollection myTypeToForm = new SingletonInstanceCollection();
    /// <summary>
    /// Installed in Init and uninstalled in Dispose. Its four window events are relayed through the
    /// private events below.
    /// </summary>
    private LocalCbtHook myCbtHook = new LocalCbtHook();

    private Timer myStatusTimer;

    private IVsUIShell myVsUIShell;

    private IVsUIShellOpenDocument myVsUIShellOpenDocument;

    /// <summary>
    /// Wraps whatever handle Win32 GetFocus returns in a new MyWindow on each call. Nothing is
    /// cached, so bounds are read fresh.
    /// </summary>
    public override IWindow GetFocusedWindow() {
      return new MyWindow(Win32Declarations.GetFocus());
    }

    private ILookupWindowManager myLookupWindowManager;
    private IQuickFixUI myQuickFixUI;

    private FindResults.FindResultsPanel myFindResultsPanel;
    private ToolWindow myFindResultsToolWindow;

    public override IWindow GetMainWindow() {
      return myMainWindow;
    }

    /// <summary>
    /// Set in Init only when VSConnectivity has an application object; otherwise it stays null.
    /// </summary>
    private IWindow myMainWindow;

    /// <summary>
    /// Casts the main window to IWin32Window to find the screen that holds it, then returns that
    /// screen's working area. It needs Init to have set the main window.
    /// </summary>
    public override Rectangle WorkingArea {
      get { return Screen.FromHandle(((IWin32Window) GetMainWindow()).Handle).WorkingArea; }
    }
    /// <summary>
    /// GetWindowThreadProcessId returns the thread of the foreground window and fills procId
    /// through the ref argument. The result is true only when both thread and process match the
    /// current ones, so a foreground window on another thread of this process counts as inactive.
    /// </summary>
    public override bool IsApplicationActive {
      get {
        int procId = 0;
        int threadId = Win32Declarations.GetWindowThreadProcessId(Win32Declarations.GetForegroundWindow(), ref procId);
        return threadId == AppDomain.GetCurrentThreadId() && procId == System.Diagnostics.Process.GetCurrentProcess().Id;
      }
    }

    public override ILookupWindowManager LookupWindowManager {
      get { return myLookupWindowManager; }
    }
    public override IQuickFixUI QuickFixUI {
      get { return myQuickFixUI; }
    }

    /// <summary>
    /// The same panel object also fills the find-results tool window built in Init.
    /// </summary>
    public override JetBrains.MelbeTra.IDE.Search.FindResults.IFindWindowsManager FindWindowsManager {get { return myFindResultsPanel; }}
    public override IToolWindow FindResultsToolWindow {get { return myFindResultsToolWindow; }}

    public override void SetWaitCursor() {
      myVsUIShell.SetWaitCursor();
    }

    /// <summary>
    /// The first call for a type creates the form by reflection and caches it, and every later call
    /// returns that same instance. The assert requires a Form subclass.
    /// </summary>
    public override Form GetForm(Type formType) {
      Logger.Assert(formType.IsSubclassOf(typeof (Form)));
      object form = myTypeToForm[formType];
      if (form == null) {
        form = ReflectionUtil.CreateInstance(formType);
        myTypeToForm[formType] = form;
      }
      return (Form) form;
    }

    /// <summary>
    /// Reuses the cached instance. If the form implements IReusableDialog, the args are passed to
    /// Initialize on every call, so a reused dialog is set up again each time; other forms ignore
    /// args.
    /// </summary>
    public override Form GetForm(Type formType, object[] args) {
      Form form = GetForm(formType);
      if (form == null) return null;
      IReusableDialog dialog = form as IReusableDialog;
      if (dialog != null)
        dialog.Initialize(args);
      return form;
    }

    /// <summary>
    /// No lookup by name happens here; every name gives null. The find-results window is reached
    /// through FindResultsToolWindow.
    /// </summary>
    public override IToolWindow GetToolWindow(string name) {
      return null;
    }

    public override void ShowPopupMenu(string menuID, Point point) {
      VSActionManager.GetInstance().ShowPopupMenu(menuID, point);
    }

    public override void OnShellStartup() {}

    /// <summary>
    /// Reaches by reflection into the Windows Forms HandleCollector and sets the threshold of the
    /// handle type named "HDC" to int.MaxValue, so its count of device-context handles never
    /// reaches the threshold. The nested type is named with "+", and throwOnError makes a missing
    /// one throw.
    /// </summary>
    private void SetupWorkaroundHandleCollectorProblem() {
      Assembly windowsFormsAssembly = typeof (Form).Assembly;
      // Mono's Windows Forms counts no handles: there is nothing to work around.
      if (windowsFormsAssembly.GetType("System.HandleCollector") == null)
        return;
      Type handleCollector = windowsFormsAssembly.GetType("System.HandleCollector", true);
      Type handleType = windowsFormsAssembly.GetType("System.HandleCollector+HandleType", true);
      FieldInfo threshHoldField = handleType.GetField("threshHold", BindingFlags.Instance | BindingFlags.NonPublic);
      FieldInfo nameField = handleType.GetField("name", BindingFlags.Instance | BindingFlags.NonPublic);
      FieldInfo handleTypesField = handleCollector.GetField("handleTypes", BindingFlags.Static | BindingFlags.NonPublic);
      // handleTypes is a static field, so it is read with a null target.
      Array handleTypes = (Array) handleTypesField.GetValue(null);
      foreach (object handleTypeValue in handleTypes) {
        string name = (string) nameField.GetValue(handleTypeValue);
        if (name == "HDC")
          threshHoldField.SetValue(handleTypeValue, int.MaxValue);
      }
    }

    /// <summary>
    /// Step order matters here. The factory is registered and the tool window is built before the
    /// panel is initialised. The status timer is started before its Tick handler is attached, but a
    /// Windows Forms timer ticks through the message loop, so no tick fires before this method
    /// returns.
    /// </summary>
    public override void Init() {
      if (VSConnectivity.ApplicationObject != null)
        myMainWindow = VSConnectivity.GetWindow(VSConnectivity.ApplicationObject.MainWindow);

      myCbtHook.Install();
      myCbtHook.WindowActivated += myCbtHook_WindowActivated;
      myCbtHook.WindowCreated += myCbtHook_WindowCreated;
      myCbtHook.WindowDestroyed += myCbtHook_WindowDestroyed;
      myCbtHook.WindowGotFocus += myCbtHook_WindowGotFocus;

      myVsUIShell = (IVsUIShell) VSConnectivity.GetService(typeof (SVsUIShell));

      myLookupWindowManager = new LookupWindowManagerImpl();
      myQuickFixUI = new QuickFixUI();
      myFindResultsPanel = new MelbeTra.FindResults.FindResultsPanel();
      myFindResultsPanel.RegisterFactory(JetBrains.MelbeTra.IDE.Search.FindResults.SearchType.FindUsages, new MelbeTra.FindResults.FindUsagesWindowFactory());
      myFindResultsToolWindow = new ToolWindow(myFindResultsPanel, "{49513B03-129B-494f-A9D1-65AD1B896498}", "Find Results");
      myFindResultsPanel.Initialize();
      
      myStatusTimer = new Timer();
      myStatusTimer.Interval = STATUS_TIMER_INTERVAL;
      myStatusTimer.Start();
      myStatusTimer.Tick += OnStatusTimerTick;

      ServiceProvider serviceProvider = VSConnectivity.GetServiceProvider();
      myVsUIShellOpenDocument = (IVsUIShellOpenDocument) serviceProvider.GetService(typeof (SVsUIShellOpenDocument));

      SetupWorkaroundHandleCollectorProblem();

      // The tracker exists only in internal mode; otherwise myMemoryUsageTracker stays null, which
      // Dispose checks for.
      if (Shell.Shell.Instance.IsInternalMode) {
        myMemoryUsageTracker = new CLRMemoryUsageTracker();
        myMemoryUsageTracker.GC2Detected += myMemoryUsageTracker_GC2Detected;
        myMemoryUsageTracker.Start();
      }

      // Only configured here; ShowInStatusBar starts this timer and its own tick stops it.
      myHideCollectionCaptionTimer.Interval = HIDE_COLLECTION_CAPTION_TIMER_INTERVAL;
      myHideCollectionCaptionTimer.Tick += myHideCollectionCaptionTimer_Tick;
    }

    /// <summary>
    /// Writes memory usage only while the setting is on and the bar reads exactly "Ready", so other
    /// messages are not overwritten. The text it writes replaces "Ready", so later ticks leave it
    /// alone until something sets "Ready" again.
    /// </summary>
    private void OnStatusTimerTick(object sender, EventArgs e) {
      if (GlobalSettingsProvider.Instance.GetBoolean("showMemoryUsage")) {
        StatusBar statusBar = StatusBar.GetInstance();
        if (statusBar.GetText() == "Ready") {
          // Converts bytes to MiB without forcing a collection; for example 52,428,800 / 1,048,576
          // = 50.0.
          double usedMemory = GC.GetTotalMemory(false)/(1024.0*1024.0);
          // Before any full collection has been detected, myLastFullGarbageCollectionTime still
          // holds the default DateTime.
          string gcText = Shell.Shell.Instance.IsInternalMode ? " " + ResourcesMessages.GetLastFullCollectionTime(myLastFullGarbageCollectionTime) : "";
          statusBar.SetText(ResourcesMessages.GetMemoryUsage(usedMemory) + gcText);
        }
      }
    }

    /// <summary>
    /// Undoes Init: the hook is removed, both timers are stopped and disposed, and the tracker is
    /// disposed only if it was created.
    /// </summary>
    public override void Dispose() {
      myCbtHook.Uninstall();

      myStatusTimer.Stop();
      myStatusTimer.Dispose();

      myHideCollectionCaptionTimer.Stop();
      myHideCollectionCaptionTimer.Dispose();

      if (myMemoryUsageTracker != null)
        myMemoryUsageTracker.Dispose();
    }

    public void ConfigureFromXml(XmlElement element) {}

    /// <summary>
    /// Centres the form over the main window's bounds. For example, with the main window at
    /// (100,50) sized 1000x800 and a form of 400x300, diff is 600x500 and the form goes to
    /// (400,300). A larger form gets a negative offset.
    /// </summary>
    public override void CenterMainWindow(Form form) {
      IWindow mainWindow = UIManager.Instance.GetMainWindow();
      Size diff = mainWindow.Bounds.Size - form.Size;
      form.Location = mainWindow.Bounds.Location + new Size(diff.Width/2, diff.Height/2);
    }

    /// <summary>
    /// Puts the form 30 px right of and below the top-left corner of the full screen bounds (not
    /// the working area) that hold the main window.
    /// </summary>
    public override void TopLeftCorner(Form form) {
      Screen screen = Screen.FromHandle(((IWin32Window) UIManager.Instance.GetMainWindow()).Handle);
      form.Location = screen.Bounds.Location + new Size(30, 30);
    }

    private event WindowEventHandler myWindowActivated;

    /// <summary>
    /// Explicit add and remove route subscriptions to the private event. The relay handler below
    /// raises it with this as sender and the hook's handle.
    /// </summary>
    public override event WindowEventHandler WindowActivated {
      add { myWindowActivated += value; }
      remove { myWindowActivated -= value; }
    }

    /// <summary>
    /// Skips the call when nobody has subscribed. The same pattern repeats for the created,
    /// destroyed and focus events.
    /// </summary>
    private void myCbtHook_WindowActivated(object sender, CbtEventArgs e) {
      if (myWindowActivated != null)
        myWindowActivated(this, new WindowEventArgs(e.Handle));
    }

    private event WindowEventHandler myWindowCreated;

    public override event WindowEventHandler WindowCreated {
      add { myWindowCreated += value; }
      remove { myWindowCreated -= value; }
    }

    private void myCbtHook_WindowCreated(object sender, CbtEventArgs e) {
      if (myWindowCreated != null)
        myWindowCreated(this, new WindowEventArgs(e.Handle));
    }

    private event WindowEventHandler myWindowDestroyed;

    public override event WindowEventHandler WindowDestroyed {
      add { myWindowDestroyed += value; }
      remove { myWindowDestroyed -= value; }
    }

    private void myCbtHook_WindowDestroyed(object sender, CbtEventArgs e) {
      if (myWindowDestroyed != null)
        myWindowDestroyed(this, new WindowEventArgs(e.Handle));
    }

    private event WindowEventHandler myWindowGotFocus;

    public override event WindowEventHandler WindowGotFocus {
      add { myWindowGotFocus += value; }
      remove { myWindowGotFocus -= value; }
    }

    private void myCbtHook_WindowGotFocus(object sender, CbtEventArgs e) {
      if (myWindowGotFocus != null)
        myWindowGotFocus(this, new WindowEventArgs(e.Handle));
    }
    

    public override ITipWindow ShowToolTip(RichText text, IEditor editor, Point screenPoint, RelativeToolTipPosition position) {
      return SimpleToolTipController.Execute(text, editor, screenPoint, position);
    }

    /// <summary>
    /// On startup this returns at once if tips are switched off. A manual call shows the form even
    /// when no tip was found. An index equal to the list length wraps to the first tip: with 5
    /// tips, index 5 becomes 0.
    /// </summary>
    public override void ShowTips(bool onStartup) {
      if (onStartup && !TipsManager.Instance.ShowTipsOnStartup)
        return;

      Tip[] tipList;
      int currentTipIndex;
      bool foundTip = TipsManager.Instance.SelectTipToShow(out tipList, out currentTipIndex);

      if (foundTip || !onStartup) {
        if (currentTipIndex == tipList.Length)
          currentTipIndex = 0;

        TipsForm tipsForm = new TipsForm(tipList, currentTipIndex);
        tipsForm.Show();
      }
    }

    /// <summary>
    /// Opens the file through its project in the primary logical view and shows the returned frame.
    /// It returns true only when a frame came back; any exception gives false.
    /// </summary>
    public override bool OpenDocumentWindow(string fullFileName) {
      try {
        uint pid;
        Guid logViewId = NativeMethods.LOGVIEWID_Primary;
        Microsoft.VisualStudio.OLE.Interop.IServiceProvider oleServiceProvider;
        IVsUIHierarchy projectHierarchy;
        IVsWindowFrame windowFrame;
        myVsUIShellOpenDocument.OpenDocumentViaProject(fullFileName, ref logViewId,
          out oleServiceProvider, out projectHierarchy, out pid, out windowFrame);

        if (windowFrame != null) {
          windowFrame.Show();
          return true;
        }
      } catch {}

      return false;
    }
    #region Status bar, for debug only

    /// <summary>
    /// Lets ShowInStatusBar be passed to Invocator.BeginInvoke.
    /// </summary>
    private delegate void ShowInStatusBarHandler(string text);

    /// <summary>
    /// Does nothing while the shell is inactive. Otherwise it shows the text emphasised, saves it
    /// for the hide tick to compare, and starts the three-second hide timer.
    /// </summary>
    private void ShowInStatusBar(string text) {
      if (!Shell.Shell.IsActive)
        return;

      StatusBar statusBar = StatusBar.GetInstance();
      statusBar.SetEmphasizedText(text);
      mySavedStatusBarText = text;
      myHideCollectionCaptionTimer.Start();
    }

    private DateTime myLastFullGarbageCollectionTime;

    /// <summary>
    /// Records the collection time, which the status tick also reads, and defers the status-bar
    /// update through Invocator.BeginInvoke instead of updating inside the handler.
    /// </summary>
    private void myMemoryUsageTracker_GC2Detected(object sender, EventArgs e) {
      myLastFullGarbageCollectionTime = DateTime.Now;
      Invocator.BeginInvoke(new ShowInStatusBarHandler(ShowInStatusBar),
        new object[] {string.Format("{0} : full garbage collection detected", myLastFullGarbageCollectionTime)});
    }

    /// <summary>
    /// Holds the last emphasised text, so the hide tick clears only that text and not a newer one.
    /// </summary>
    private string mySavedStatusBarText = string.Empty;
    private Timer myHideCollectionCaptionTimer = new Timer();

    /// <summary>
    /// Stops itself so it fires once per message, then clears the bar only if it still shows the
    /// saved text.
    /// </summary>
    private void myHideCollectionCaptionTimer_Tick(object sender, EventArgs e) {
      myHideCollectionCaptionTimer.Stop();
      StatusBar statusBar = StatusBar.GetInstance();
      if (statusBar.GetText() == mySavedStatusBarText)
        statusBar.Clear();
    }

    #endregion

    /// <summary>
    /// Wraps a raw handle as both IWindow and IWin32Window, so code that casts an IWindow to
    /// IWin32Window works with it.
    /// </summary>
    private class MyWindow : IWindow, IWin32Window {
      private IntPtr myHandle;

      public MyWindow(IntPtr myHandle) {
        this.myHandle = myHandle;
      }

      /// <summary>
      /// Reads the rectangle fresh on each access and turns edges into a size: left 10 and right
      /// 410 give width 400.
      /// </summary>
      public Rectangle Bounds {
        get {
          RECT r = new RECT();
          Win32Declarations.GetWindowRect(myHandle, ref r);
          return new Rectangle(r.left, r.top, r.right - r.left, r.bottom - r.top);
        }
      }

      public IntPtr Handle {
        get { return myHandle; }
      }
    }

    /// <summary>
    /// Stays null unless Init ran in internal mode.
    /// </summary>
    private CLRMemoryUsageTracker myMemoryUsageTracker;

  }
}
