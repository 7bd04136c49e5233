using System.Drawing;
using System.Windows.Forms;
using JetBrains.MelbeTra.Component;
using JetBrains.MelbeTra.Shell;

namespace JetBrains.MelbeTra.WindowManagement
{
  /// <summary>
  /// The shell's window manager: it places the tools (ToolContent, ToolContainer) in tool windows
  /// as their layouts say, shows, hides, activates and removes them, and gives the frames of the
  /// tool windows' contents.
  /// </summary>
  [ShellComponentInterface(ProgramConfigurations.ALL)]
  public abstract class WindowManager
  {
    public static WindowManager Instance
    {
      get { return (WindowManager) Shell.Shell.Instance.GetComponent(typeof (WindowManager)); }
    }

    /// <summary>
    /// The form whose sides and editor area the tool windows dock to.
    /// </summary>
    public abstract Form MainForm { get; }

    /// <summary>
    /// Makes the tool of the descriptor's id known (name, image, the shortcut that activates it).
    /// </summary>
    public abstract void RegisterTool(IToolDescriptor descriptor);

    /// <summary>
    /// Makes a tool known under a new id, which it answers.
    /// </summary>
    public abstract string RegisterTemporaryTool(string name, Image image);

    public abstract void AddTool(ToolBase tool, ToolWindowLayout layout);
    /// <summary>
    /// Places the tool next to or inside the tool of the layout's BaseToolId.
    /// </summary>
    public abstract void AddTool(ToolBase tool, RelativeLayout layout);
    /// <summary>
    /// Places the tools as one tool window of the layout.
    /// </summary>
    public abstract void AddTools(ToolBase[] tools, ToolWindowLayout layout);
    /// <summary>
    /// Takes the tool out of its window (with the tools inside a container) and closes it.
    /// </summary>
    public abstract void RemoveTool(ToolBase tool);

    public abstract void ShowTool(ToolBase tool);
    public abstract void HideTool(ToolBase tool);
    /// <summary>
    /// Shows the tool and gives it the focus; it becomes the most recent tool.
    /// </summary>
    public abstract void ActivateTool(ToolBase tool);

    /// <summary>
    /// The frame of the tool content of this id, or null when none is added.
    /// </summary>
    public abstract IToolWindowFrame GetToolWindowFrame(string id);
    public abstract IToolWindowFrame GetToolWindowFrame(IToolWindowContent content);
    /// <summary>
    /// The content of the tool window used last that is still open, or null.
    /// </summary>
    public abstract IToolWindowContent GetRecentContent();
    public abstract void ActivateContent(IToolWindowContent content);
    public abstract void CloseContent(IToolWindowContent content);

    /// <summary>
    /// Adds the text to the output pane of that name (a tool window made on its first text).
    /// </summary>
    public abstract void OutputTextToPane(string paneName, string text);
    public abstract void ClearPane(string paneName);

    /// <summary>
    /// The form gets the bounds that the last form of its kind had when it closed.
    /// </summary>
    public abstract void TrackFormBounds(Form form);
  }
}
