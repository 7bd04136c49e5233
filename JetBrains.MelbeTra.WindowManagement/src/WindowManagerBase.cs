using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using JetBrains.MelbeTra.ActionManagement;
using JetBrains.MelbeTra.CommonControls;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.WindowManagement.Impl;

namespace JetBrains.MelbeTra.WindowManagement
{
  /// <summary>
  /// The tools the window manager knows (the [ToolDescriptor] classes of the loaded assemblies and
  /// the temporary ones), each with an action that activates it; the order in which tools were
  /// used; the frames of the tool contents; and placing, showing and removing tools through the
  /// tool windows' controls. Where a tool window goes on the screen is the implementation's.
  /// </summary>
  public abstract class WindowManagerBase : WindowManager, IShellComponent, ITypeLoadingHandler
  {
    /// <summary>
    /// The action that activates a registered tool is this and the tool's id.
    /// </summary>
    public const string ACTIVATE_TOOL_ACTION_PREFIX = "ActivateTool.";

    private readonly ToolItemCollection myToolItems = new ToolItemCollection();
    private readonly LayoutManager myLayoutManager = new LayoutManager();
    private readonly ArrayList myRecentTools = new ArrayList();
    private int myTemporaryToolCount;

    public new static WindowManagerBase Instance
    {
      get { return (WindowManagerBase) WindowManager.Instance; }
    }

    internal LayoutManager LayoutManager
    {
      get { return myLayoutManager; }
    }

    internal ToolItemCollection ToolItems
    {
      get { return myToolItems; }
    }

    public virtual void Init()
    {
      Shell.Shell.Instance.RegisterTypeLoadingHandler(this);
    }

    public virtual void Dispose()
    {
      Shell.Shell.Instance.UnregisterTypeLoadingHandler(this);
    }

    #region Tool descriptors

    public Type[] AttributeTypes
    {
      get { return new Type[] {typeof (ToolDescriptorAttribute)}; }
    }

    /// <summary>
    /// Each [ToolDescriptor] class of the running configuration (an internal one only in internal
    /// mode) is made and registered.
    /// </summary>
    public void TypesLoaded(ICollection<Assembly> assemblies, ICollection<Type> types)
    {
      foreach (Type type in types)
      {
        IToolDescriptor descriptor = CreateDescriptor(type);
        if (descriptor != null)
          RegisterTool(descriptor);
      }
    }

    public void TypesUnloaded(ICollection<Assembly> assemblies, ICollection<Type> types)
    {
      foreach (Type type in types)
      {
        IToolDescriptor descriptor = CreateDescriptor(type);
        if (descriptor != null)
          UnregisterTool(descriptor.Id);
      }
    }

    private static IToolDescriptor CreateDescriptor(Type type)
    {
      ToolDescriptorAttribute attribute = (ToolDescriptorAttribute) Attribute.GetCustomAttribute(type, typeof (ToolDescriptorAttribute));
      IShell shell = Shell.Shell.Instance;
      if (attribute == null || (attribute.ProgramConfiguration & shell.ProgramConfiguration) == 0 || (attribute.OnlyInternal && !shell.IsInInternalMode))
        return null;
      if (!typeof (IToolDescriptor).IsAssignableFrom(type))
      {
        Logger.LogError("Tool descriptor {0} does not implement IToolDescriptor", type.FullName);
        return null;
      }
      return (IToolDescriptor) Activator.CreateInstance(type, true);
    }

    /// <summary>
    /// The tool gets its item and the action that activates it, with the descriptor's shortcut.
    /// </summary>
    public override void RegisterTool(IToolDescriptor descriptor)
    {
      myToolItems.Add(new ToolItem(descriptor.Id, descriptor.Name, descriptor.Image));

      ActionManager actionManager = ActionManager.Instance;
      if (actionManager == null)
        return;
      string actionId = ACTIVATE_TOOL_ACTION_PREFIX + descriptor.Id;
      if (actionManager.GetAction(actionId) != null)
        actionManager.RemoveAction(actionId);
      IExecutableAction action = actionManager.CreateAction(actionId, new ActionPresentation(descriptor.Name, descriptor.Image, true));
      ((IUpdatableAction) action).AddHandler(new ActivateToolActionHandler(descriptor.Id));
      ActionShortcut shortcut = ShortcutUtil.ParseKeyboardShortcut(descriptor.ShortcutString);
      if (shortcut != null)
        actionManager.AddShortcut(shortcut, action);
    }

    private void UnregisterTool(string id)
    {
      myToolItems.Remove(id);
      ActionManager actionManager = ActionManager.Instance;
      if (actionManager != null && actionManager.GetAction(ACTIVATE_TOOL_ACTION_PREFIX + id) != null)
        actionManager.RemoveAction(ACTIVATE_TOOL_ACTION_PREFIX + id);
    }

    public override string RegisterTemporaryTool(string name, Image image)
    {
      string id = "TemporaryTool" + (++myTemporaryToolCount);
      myToolItems.Add(new ToolItem(id, name, image));
      return id;
    }

    /// <summary>
    /// The item of the id; a tool added under an id nobody registered gets an item named by its id.
    /// </summary>
    public ToolItem FindToolItem(string id)
    {
      ToolItem item = myToolItems[id];
      if (item == null)
      {
        item = new ToolItem(id, id, null);
        myToolItems.Add(item);
      }
      return item;
    }

    #endregion

    #region Placing tools

    /// <summary>
    /// The tool goes into its item; a tool content gets its frame, whose pad its windows show.
    /// </summary>
    private ToolItem AttachTool(ToolBase tool)
    {
      ToolItem item = FindToolItem(tool.Id);
      item.Tool = tool;
      ToolContent content = tool as ToolContent;
      if (content != null && item.Frame == null)
      {
        item.Frame = new ToolFrame(this, item, content);
        item.Frame.Content = new ToolWindowContent(content.Control, GetTitle(item));
        content.DescriptionChanged += delegate { ((ToolWindowContent) item.Frame.Content).Text = GetTitle(item); };
      }
      return item;
    }

    private static string GetTitle(ToolItem item)
    {
      string description = ((ToolContent) item.Tool).Description;
      if (item.Name == null || item.Name == string.Empty)
        return description;
      return description == null || description == string.Empty ? item.Name : item.Name + " - " + description;
    }

    /// <summary>
    /// The controls of a layout: a panel for a tool content that is added, a panel around what a
    /// container holds, tabs and splits; null where nothing of the layout is added.
    /// </summary>
    internal ToolControl CreateControl(AbsoluteLayout layout)
    {
      SingleToolContentLayout contentLayout = layout as SingleToolContentLayout;
      if (contentLayout != null)
      {
        ToolItem item = FindToolItem(contentLayout.ToolContentId);
        return item.Tool == null ? null : new ToolPanel(item);
      }

      ContainerLayout containerLayout = layout as ContainerLayout;
      if (containerLayout != null)
      {
        ToolItem item = FindToolItem(containerLayout.ToolContainerId);
        ToolControl inner = containerLayout.InternalLayout == null ? null : CreateControl(containerLayout.InternalLayout);
        if (item.Tool == null)
          return inner;
        return new ToolPanel(item, inner);
      }

      TabbedLayout tabbedLayout = layout as TabbedLayout;
      if (tabbedLayout != null)
      {
        ArrayList tabs = new ArrayList();
        foreach (AbsoluteLayout tab in tabbedLayout.Tabs)
        {
          ToolControl control = CreateControl(tab);
          if (control != null)
            tabs.Add(control);
        }
        return new TabbedPane((ToolControl[]) tabs.ToArray(typeof (ToolControl)));
      }

      SplittedLayout splittedLayout = layout as SplittedLayout;
      if (splittedLayout != null)
      {
        ArrayList panels = new ArrayList();
        ArrayList sizes = new ArrayList();
        for (int i = 0; i < splittedLayout.Panels.Length; i++)
        {
          ToolControl control = CreateControl(splittedLayout.Panels[i]);
          if (control != null)
          {
            panels.Add(control);
            sizes.Add(splittedLayout.Sizes[i]);
          }
        }
        if (panels.Count == 0)
          return null;
        if (panels.Count == 1)
          return (ToolControl) panels[0];
        return new SplitPane(splittedLayout.IsHorizontal, (ToolControl[]) panels.ToArray(typeof (ToolControl)), (double[]) sizes.ToArray(typeof (double)));
      }
      return null;
    }

    public override void AddTool(ToolBase tool, ToolWindowLayout layout)
    {
      AddTools(new ToolBase[] {tool}, layout);
    }

    public override void AddTools(ToolBase[] tools, ToolWindowLayout layout)
    {
      foreach (ToolBase tool in tools)
        AttachTool(tool);
      ToolControl control = layout.InternalAbsoluteLayout == null ? null : CreateControl(layout.InternalAbsoluteLayout);
      if (control != null)
        PlaceToolWindow(control, layout);
    }

    /// <summary>
    /// Puts a tool window holding the control where the layout says.
    /// </summary>
    internal abstract void PlaceToolWindow(ToolControl control, ToolWindowLayout layout);

    public override void AddTool(ToolBase tool, RelativeLayout layout)
    {
      AttachTool(tool);
      ToolControl control = CreateControl(layout.Layout);
      NamedToolControl baseControl = FindToolItem(layout.BaseToolId).ToolControl;
      if (layout is NextTabLayout)
        baseControl.AddNearByTab(control, layout.AddBefore);
      else if (layout is NextSplitLayout)
      {
        NextSplitLayout splitLayout = (NextSplitLayout) layout;
        baseControl.AddNearBySplit(control, splitLayout.IsHorizontal, splitLayout.AddBefore, splitLayout.Percent);
      }
      else if (layout is InTabbedLayout)
        baseControl.InsertByTab(control, layout.AddBefore);
      else if (layout is InSplitLayout)
      {
        InSplitLayout splitLayout = (InSplitLayout) layout;
        baseControl.InsertBySplit(control, splitLayout.IsHorizontal, splitLayout.AddBefore, splitLayout.Percent);
      }
      IToolWindow toolWindow = GetToolWindow(FindToolItem(tool.Id).ToolControl);
      if (toolWindow != null)
        UpdateToolWindowFake(toolWindow);
    }

    /// <summary>
    /// The tool window a control is in (or is).
    /// </summary>
    internal static IToolWindow GetToolWindow(Control control)
    {
      for (Control c = control; c != null; c = c.Parent)
      {
        IToolWindow toolWindow = c as IToolWindow;
        if (toolWindow != null)
          return toolWindow;
      }
      return null;
    }

    /// <summary>
    /// A window that holds no tool content is fake: it is hidden, and so is its button (but while
    /// something is dragged); a window that gets a content again is shown.
    /// </summary>
    internal void UpdateToolWindowFake(IToolWindow toolWindow)
    {
      ArrayList items = new ArrayList();
      ((ToolControl) toolWindow).GetToolItems(items);
      bool fake = true;
      foreach (ToolItem item in items)
      {
        if (item.Tool is ToolContent)
          fake = false;
      }
      bool wasFake = toolWindow.IsFake;
      toolWindow.IsFake = fake;

      ToolWindowPanel panel = ((Control) toolWindow.Button).Parent as ToolWindowPanel;
      if (panel != null)
      {
        panel.CalculateDesiredSize();
        panel.LayoutControls();
        panel.Invalidate();
      }
      if (toolWindow.Holder == null)
        return;
      if (fake && !wasFake)
      {
        // The window is on the screen still, though emptying it may have flagged it hidden.
        toolWindow.Hidden = false;
        toolWindow.Holder.HideWindow();
      }
      else if (!fake && wasFake)
        toolWindow.Holder.ShowWindow();
    }

    internal abstract IToolWindowHolder CreateFloatingWindow(IToolWindow toolWindow, Point location, Size size);
    internal abstract void DockToolWindow(IToolWindow toolWindow, DropType dropType);
    /// <summary>
    /// The holder's window leaves the window manager (a floating window closing itself, an editor
    /// tab closed).
    /// </summary>
    internal abstract void RemoveToolWindow(IToolWindowHolder holder);

    #endregion

    #region Showing, activating and removing tools

    /// <summary>
    /// From the outside in: the tool's window is shown, then its tabs are selected and its panels
    /// restored.
    /// </summary>
    public override void ShowTool(ToolBase tool)
    {
      NamedToolControl control = FindToolItem(tool.Id).ToolControl;
      ArrayList path = new ArrayList();
      for (Control c = control; c != null; c = c.Parent)
      {
        if (c is ToolControl)
          path.Insert(0, c);
        if (c is IToolWindow)
          break;
      }
      foreach (ToolControl c in path)
      {
        IToolWindow toolWindow = c as IToolWindow;
        if (toolWindow != null && toolWindow.Holder != null)
          toolWindow.Holder.ShowWindow();
        else if (toolWindow == null)
          c.ShowControl();
      }
    }

    /// <summary>
    /// An editor tab hidden leaves the tab control, which disposes it with the pad of its tool's frame: the tool and
    /// the tab's button go with it, as when the tab is closed.
    /// </summary>
    public override void HideTool(ToolBase tool)
    {
      IToolWindow toolWindow = GetToolWindow(FindToolItem(tool.Id).ToolControl);
      if (toolWindow != null && toolWindow.Holder != null)
        toolWindow.Holder.HideWindow();
      if (toolWindow != null && ((Control) toolWindow).IsDisposed)
      {
        RemoveTool(tool);
        TakeOut(toolWindow);
      }
    }

    public override void ActivateTool(ToolBase tool)
    {
      ShowTool(tool);
      ToolItem item = FindToolItem(tool.Id);
      Control focus = item.ContentControl ?? item.ToolControl;
      if (focus != null)
        ControlUtil.FocusControl(focus, true);
      AddRecentTool(tool);
    }

    public void AddRecentTool(ToolBase tool)
    {
      myRecentTools.Remove(tool);
      myRecentTools.Insert(0, tool);
    }

    /// <summary>
    /// A container goes with the tools inside it, each closed in turn.
    /// </summary>
    public override void RemoveTool(ToolBase tool)
    {
      ToolItem item = FindToolItem(tool.Id);
      if (item.Tool != tool)
        return;
      NamedToolControl control = item.ToolControl;
      if (control != null)
      {
        ArrayList inner = new ArrayList();
        control.GetToolItems(inner);
        foreach (ToolItem innerItem in inner)
        {
          if (innerItem != item && innerItem.Tool != null)
            RemoveTool(innerItem.Tool);
        }
        control = item.ToolControl;
      }
      if (control != null)
      {
        IToolWindow toolWindow = control as IToolWindow;
        if (toolWindow != null)
          TakeOut(toolWindow);
        else
        {
          IToolWindow outer = GetToolWindow(control);
          control.BeginRemoveFromParent();
          control.EndRemoveFromParent();
          Release(control);
          if (outer != null && !((Control) outer).IsDisposed)
            UpdateToolWindowFake(outer);
        }
      }

      item.Tool = null;
      if (item.Frame != null)
      {
        item.Frame.Dispose();
        item.Frame = null;
      }
      myRecentTools.Remove(tool);
      tool.SetVisible(false);
      tool.RaiseClosed();
    }

    /// <summary>
    /// The tool window leaves its holder and goes, the tools in it staying added (an editor tab
    /// that is hidden is in no holder: only its button goes).
    /// </summary>
    internal void TakeOut(IToolWindow toolWindow)
    {
      NamedToolControl control = (NamedToolControl) toolWindow;
      if (toolWindow is ToolWindowTabPage && toolWindow.Hidden)
        ((ToolWindowButton) toolWindow.Button).RemoveFromParent();
      else
      {
        control.BeginRemoveFromParent();
        control.EndRemoveFromParent();
      }
      myLayoutManager.RemoveToolWindowLayout(toolWindow);
      Release(control);
    }

    /// <summary>
    /// The controls that show the tools inside are let go before the control is disposed.
    /// </summary>
    private static void Release(NamedToolControl control)
    {
      ArrayList items = new ArrayList();
      control.GetToolItems(items);
      foreach (ToolItem item in items)
      {
        if (item.ContentControl != null && item.ContentControl.Parent != null)
          item.ContentControl.Parent.Controls.Remove(item.ContentControl);
      }
      control.Dispose();
    }

    #endregion

    #region Frames and contents

    public override IToolWindowFrame GetToolWindowFrame(string id)
    {
      ToolItem item = myToolItems[id];
      return item == null ? null : item.Frame;
    }

    public override IToolWindowFrame GetToolWindowFrame(IToolWindowContent content)
    {
      foreach (ToolItem item in myToolItems.Items)
      {
        if (item.Frame != null && item.Frame.Content == content)
          return item.Frame;
      }
      return null;
    }

    public override IToolWindowContent GetRecentContent()
    {
      foreach (ToolBase tool in myRecentTools)
      {
        ToolFrame frame = FindToolItem(tool.Id).Frame;
        if (frame != null)
          return frame.Content;
      }
      return null;
    }

    public override void ActivateContent(IToolWindowContent content)
    {
      content.Holder.ActivateContent(content);
    }

    /// <summary>
    /// A content a frame holds goes with its frame.
    /// </summary>
    public override void CloseContent(IToolWindowContent content)
    {
      if (content.Holder.CloseContent(content))
        return;
      IToolWindowFrame frame = GetToolWindowFrame(content);
      if (frame != null)
        frame.Close();
    }

    #endregion
  }
}
