using System;
using System.Windows.Forms;

namespace JetBrains.MelbeTra.WindowManagement
{
  /// <summary>
  /// Interface to support the content of the tool window
  /// </summary>
  public interface IToolWindowContent
  {
    /// <summary>
    /// Logical title of the content
    /// </summary>
    String Text { get; }

    /// <summary>
    /// Holder for the tool tool window content - it's used to control content switching logic
    /// This is assigned ONLY by frame
    /// </summary>
    IToolWindowContentHolder Holder { get; set; }

    /// <summary>
    /// Who fires this event is left to the client code
    /// </summary>
    event EventHandler TextChanged;

    /// <summary>
    /// Visible control
    /// </summary>
    Control Control { get; }

    /// <summary>
    /// Who fires this event is left to the client code
    /// </summary>
    event EventHandler ControlChanged;

    /// <summary>
    /// Callback method when content is made visible or hidden
    /// </summary>
    /// <param name="visible"></param>
    void OnVisibleChanged(bool visible);
  }
}
