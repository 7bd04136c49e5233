using System;

namespace JetBrains.MelbeTra.WindowManagement.Impl
{
  /// <summary>
  /// The frame of a tool content the window manager has placed: its pad is what the tool's window
  /// shows, holding the content's control; showing, hiding, activating and closing go to the
  /// window manager, and activation makes the tool the most recent one.
  /// </summary>
  internal class ToolFrame : ToolWindowFrame
  {
    private readonly WindowManagerBase myManager;
    private readonly ToolItem myItem;
    private readonly ToolContent myTool;

    public ToolFrame(WindowManagerBase manager, ToolItem item, ToolContent tool)
      : base(new ToolWindowDescriptor(item.Id, item.Name, item.Image))
    {
      myManager = manager;
      myItem = item;
      myTool = tool;
      Activated += OnActivated;
    }

    public ToolContent Tool
    {
      get { return myTool; }
    }

    public override void Show()
    {
      myManager.ShowTool(myTool);
    }

    public override void Hide()
    {
      myManager.HideTool(myTool);
    }

    public override void Activate()
    {
      myManager.ActivateTool(myTool);
    }

    /// <summary>
    /// The tool's closing handlers may keep it.
    /// </summary>
    public override void Close()
    {
      if (!Closed && myTool.RaiseClosing())
        myManager.RemoveTool(myTool);
    }

    public override bool Closed
    {
      get { return myItem.Tool != myTool; }
    }

    private void OnActivated(object sender, EventArgs e)
    {
      myManager.AddRecentTool(myTool);
    }
  }
}
