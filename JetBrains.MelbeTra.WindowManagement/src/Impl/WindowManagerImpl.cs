using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using JetBrains.MelbeTra.CommonControls;
using JetBrains.MelbeTra.Component;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Shell.VS;
using JetBrains.MelbeTra.WindowManagement.Test;

namespace JetBrains.MelbeTra.WindowManagement.Impl
{
  /// <summary>
  /// The window manager of the newer shell: tool windows dock to the sides of its main form (with
  /// their buttons on the side panels), float in forms of their own (with their buttons on the
  /// floating panel) or go as tabs into the editor area in the middle. Where a host has a main
  /// window (the add-in's Visual Studio), the main form fills it. Tools are dragged between these
  /// places with the mouse, and the layout of all windows is written to XML and read back.
  /// </summary>
  [ShellComponentImplementation(ProgramConfigurations.ALL)]
  public class WindowManagerImpl : WindowManagerBase
  {
    private MainForm myMainForm;
    private FloatingPanel myFloatingPanel;
    private InternalControl myInternalControl;
    private EditorTabbedPane myEditorTabbedPane;
    private DragHandler myDragHandler;
    private readonly Hashtable myPanes = new Hashtable();
    private readonly Hashtable myFormBounds = new Hashtable();

    public new static WindowManagerImpl Instance
    {
      get { return (WindowManagerImpl) WindowManager.Instance; }
    }

    /// <summary>
    /// The frames, the floating windows and the main form go (out of the host's window).
    /// </summary>
    public override void Dispose()
    {
      foreach (ToolItem item in ToolItems.Items)
      {
        if (item.Frame != null)
          item.Frame.Dispose();
      }
      if (myMainForm != null)
      {
        FocusManager.Instance.RemoveListener(OnFocusChanged);
        myDragHandler.Term();
        foreach (IToolWindow toolWindow in LayoutManager.ToolWindows)
        {
          FloatingToolWindow floating = toolWindow.Holder as FloatingToolWindow;
          if (floating != null)
            floating.Dispose();
        }
        if (myMainForm.Parent != null)
          myMainForm.Parent.Controls.Remove(myMainForm);
        myMainForm.Dispose();
        myMainForm = null;
      }
      base.Dispose();
    }

    #region Main form

    public override Form MainForm
    {
      get
      {
        EnsureMainForm();
        return myMainForm;
      }
    }

    internal EditorTabbedPane EditorTabbedPane
    {
      get
      {
        EnsureMainForm();
        return myEditorTabbedPane;
      }
    }

    internal FloatingPanel FloatingPanel
    {
      get
      {
        EnsureMainForm();
        return myFloatingPanel;
      }
    }

    /// <summary>
    /// Made when first needed: the editor area inside the internal control, the floating panel
    /// above it and the side panels around them; in a host, the main form is a part of the host's
    /// main window that fills it.
    /// </summary>
    private void EnsureMainForm()
    {
      if (myMainForm != null)
        return;
      myFloatingPanel = new FloatingPanel();
      myEditorTabbedPane = new EditorTabbedPane();
      myInternalControl = new InternalControl(InternalControl.CAN_DROP_ALL, myEditorTabbedPane);
      myMainForm = new MainForm(myFloatingPanel, myInternalControl);
      myDragHandler = new DragHandler();
      FocusManager.Instance.AddListener(OnFocusChanged);

      Form host = HostWindow;
      if (host != null)
      {
        myMainForm.TopLevel = false;
        myMainForm.FormBorderStyle = FormBorderStyle.None;
        myMainForm.Menu = null;
        myMainForm.Dock = DockStyle.Fill;
        host.Controls.Add(myMainForm);
        myMainForm.Show();
      }

      WindowManagerTest.RegisterTools();
      WindowManagerTest.AddTools();
    }

    /// <summary>
    /// The host's main window, where there is a host.
    /// </summary>
    private static Form HostWindow
    {
      get
      {
        if (VSConnectivity.ApplicationObject == null)
          return null;
        IWin32Window window = VSConnectivity.GetWindow(VSConnectivity.ApplicationObject.MainWindow) as IWin32Window;
        return window == null ? null : Control.FromHandle(window.Handle) as Form;
      }
    }

    private Form Owner
    {
      get { return (Form) MainForm.TopLevelControl; }
    }

    internal OnSideWindowPanel GetWindowPanel(DropType side)
    {
      return ((MainForm) MainForm).GetWindowPanel(side);
    }

    #endregion

    #region Placing tool windows

    internal override void PlaceToolWindow(ToolControl control, ToolWindowLayout layout)
    {
      IToolWindow toolWindow;
      if (layout is EditorTabLayout)
      {
        TabControlX tabControl = EditorTabbedPane.TabControl;
        EditorTabbedPane.InsertByTab(control, false);
        toolWindow = (IToolWindow) tabControl.Pages[tabControl.PageCount - 1];
        tabControl.SelectedPage = (ToolWindowTabPage) toolWindow;
      }
      else if (layout is OnSideLayout)
      {
        DropType side = (DropType) ((OnSideLayout) layout).Side;
        ToolWindow window = ToolWindow.New(control);
        DockToolWindow(window, GetWindowPanel(side));
        toolWindow = window;
        OnSideToolWindow holder = (OnSideToolWindow) window.Holder;
        if (!layout.Size.IsEmpty)
        {
          if (DropTypeUtil.IsDropHorizontal(side))
            holder.Width = layout.Size.Width;
          else
            holder.Height = layout.Size.Height;
          ((OnSideControl) holder.Parent).LayoutControls();
        }
      }
      else
      {
        ToolWindow window = ToolWindow.New(control);
        if (layout.Opacity > 0)
          window.FloatingOpacity = layout.Opacity;
        ((FloatingToolWindow) CreateFloatingWindow(window, layout.Location, layout.Size)).Show();
        toolWindow = window;
      }
      UpdateToolWindowFake(toolWindow);
    }

    internal override IToolWindowHolder CreateFloatingWindow(IToolWindow toolWindow, Point location, Size size)
    {
      FloatingToolWindow window = new FloatingToolWindow((ToolWindow) toolWindow, Owner);
      window.StartPosition = FormStartPosition.Manual;
      window.Location = location;
      window.Size = size;
      ((ToolWindowButton) toolWindow.Button).RemoveFromParent();
      FloatingPanel.AddButton((ToolWindowButton) toolWindow.Button);
      return window;
    }

    /// <summary>
    /// On a side, or as a tab of the editor area; a floating window left empty goes.
    /// </summary>
    internal override void DockToolWindow(IToolWindow toolWindow, DropType dropType)
    {
      IToolWindowHolder holder = toolWindow.Holder;
      if (dropType == DropType.DROP_TAB)
        EditorTabbedPane.InsertByTab((ToolControl) toolWindow, false);
      else
        DockToolWindow(ToolWindow.New((ToolControl) toolWindow), GetWindowPanel(dropType));
      FloatingToolWindow floating = holder as FloatingToolWindow;
      if (floating != null)
        floating.RemoveWindow();
    }

    internal void DockToolWindow(ToolWindow toolWindow, OnSideWindowPanel panel)
    {
      if (panel.OnSideControl == null)
        CreateOnSideControl(panel.Side);
      ((ToolWindowButton) toolWindow.Button).RemoveFromParent();
      panel.AddToolWindow(toolWindow);
      UpdateToolWindowFake(toolWindow);
    }

    /// <summary>
    /// The side's control goes around the part of the internal control inside the sides before it
    /// (as a drop on the side does), and that side takes no more drops of its own.
    /// </summary>
    private void CreateOnSideControl(DropType side)
    {
      InternalControlBase parent = myInternalControl;
      OnSideControl onSide = parent.InnerControl as OnSideControl;
      while (onSide != null && (int) onSide.Side < (int) side)
      {
        parent = onSide;
        onSide = parent.InnerControl as OnSideControl;
      }
      parent.InnerControl = new OnSideControl(side, parent.InnerControl);
      parent.LayoutControls();
      myInternalControl.ForbidDrop(side);
    }

    /// <summary>
    /// A floating window forgets its tool window (if still its own); an editor tab is closed with
    /// the tools in it.
    /// </summary>
    internal override void RemoveToolWindow(IToolWindowHolder holder)
    {
      FloatingToolWindow floating = holder as FloatingToolWindow;
      if (floating != null)
      {
        IToolWindow toolWindow = floating.ToolWindow;
        if (toolWindow != null && toolWindow.Holder == floating)
        {
          ((ToolWindowButton) toolWindow.Button).RemoveFromParent();
          LayoutManager.RemoveToolWindowLayout(toolWindow);
        }
        return;
      }

      ToolWindowTabPage page = holder as ToolWindowTabPage;
      if (page == null)
        return;
      ArrayList items = new ArrayList();
      page.GetToolItems(items);
      foreach (ToolItem item in items)
      {
        if (item.Tool != null)
          RemoveTool(item.Tool);
      }
      if (!page.IsDisposed)
        TakeOut(page);
    }

    /// <summary>
    /// While something is dragged, the buttons of empty windows show, so that it can be dropped on
    /// them.
    /// </summary>
    internal void OnBeginDrag()
    {
      foreach (ToolWindowPanel panel in Panels)
        panel.ShowFakeButtons();
    }

    internal void OnEndDrag()
    {
      foreach (ToolWindowPanel panel in Panels)
        panel.HideFakeButtons();
    }

    private ToolWindowPanel[] Panels
    {
      get
      {
        return new ToolWindowPanel[]
          {
            GetWindowPanel(DropType.DROP_LEFT), GetWindowPanel(DropType.DROP_BOTTOM), GetWindowPanel(DropType.DROP_RIGHT),
            GetWindowPanel(DropType.DROP_TOP), FloatingPanel
          };
      }
    }

    /// <summary>
    /// The holders of the tool windows follow whether the focus is in them; the named controls
    /// around the control that gets or loses the focus are told.
    /// </summary>
    private void OnFocusChanged(IntPtr hWnd, bool hasFocus)
    {
      foreach (IToolWindow toolWindow in LayoutManager.ToolWindows)
      {
        IFocusListener holder = toolWindow.Holder as IFocusListener;
        if (holder != null)
          holder.OnFocusChanged(hWnd, ((Control) holder).ContainsFocus);
      }
      for (Control control = Control.FromChildHandle(hWnd); control != null; control = control.Parent)
      {
        NamedToolControl named = control as NamedToolControl;
        if (named != null)
          named.OnFocusChanged(hWnd, hasFocus);
      }
    }

    #endregion

    #region Layout XML

    /// <summary>
    /// Each tool window's layout, in the order the windows came, as a child of the element.
    /// </summary>
    public void WriteToXml(XmlElement element)
    {
      foreach (ToolWindowLayout layout in LayoutManager.Layouts)
        XmlSerializer.WriteObject(element, layout);
    }

    /// <summary>
    /// The tool windows of the element's layouts take the place of those there are now; a tool
    /// that is added and that no layout names floats on its own.
    /// </summary>
    public void ReadFromXml(XmlElement element)
    {
      ArrayList layouts = new ArrayList();
      LayoutInfoCollection named = new LayoutInfoCollection();
      foreach (XmlElement layoutElement in element.SelectNodes("*"))
      {
        ToolWindowLayout layout = (ToolWindowLayout) XmlSerializer.ReadObject(layoutElement);
        layouts.Add(layout);
        named.ProcessLayout(layout);
      }

      foreach (IToolWindow toolWindow in LayoutManager.ToolWindows)
        TakeOut(toolWindow);
      foreach (ToolWindowLayout layout in layouts)
      {
        ToolControl control = layout.InternalAbsoluteLayout == null ? null : CreateControl(layout.InternalAbsoluteLayout);
        if (control != null)
          PlaceToolWindow(control, layout);
      }
      foreach (ToolItem item in ToolItems.Items)
      {
        if (item.Tool != null && named.GetLayout(item.Id) == null)
        {
          AbsoluteLayout alone = item.Tool is ToolContainer ? (AbsoluteLayout) new ContainerLayout(item.Id, null) : new SingleToolContentLayout(item.Id);
          AddTool(item.Tool, new FloatingLayout(alone, 1.0, new Point(100, 100), new Size(300, 200)));
        }
      }
    }

    #endregion

    #region Output panes and form bounds

    /// <summary>
    /// A pane is a text box docked at the bottom, made with its first text.
    /// </summary>
    public override void OutputTextToPane(string paneName, string text)
    {
      TextBox textBox = (TextBox) myPanes[paneName];
      if (textBox == null)
      {
        textBox = new TextBox();
        textBox.Multiline = true;
        textBox.ReadOnly = true;
        textBox.ScrollBars = ScrollBars.Both;
        myPanes[paneName] = textBox;
        ToolContent pane = new ToolContent(RegisterTemporaryTool(paneName, null), true, null, textBox);
        pane.ToolClosed += delegate { myPanes.Remove(paneName); };
        AddTool(pane, new OnSideLayout(ESide.BOTTOM, new SingleToolContentLayout(pane.Id), 1.0, Point.Empty, new Size(400, 150)));
      }
      textBox.AppendText(text);
      foreach (ToolItem item in ToolItems.Items)
      {
        ToolContent content = item.Tool as ToolContent;
        if (content != null && content.Control == textBox)
          ShowTool(content);
      }
    }

    public override void ClearPane(string paneName)
    {
      TextBox textBox = (TextBox) myPanes[paneName];
      if (textBox != null)
        textBox.Clear();
    }

    public override void TrackFormBounds(Form form)
    {
      string key = form.GetType().FullName;
      if (myFormBounds.ContainsKey(key))
      {
        form.StartPosition = FormStartPosition.Manual;
        form.Bounds = (Rectangle) myFormBounds[key];
      }
      form.Closed += delegate { myFormBounds[key] = form.Bounds; };
    }

    #endregion
  }
}
