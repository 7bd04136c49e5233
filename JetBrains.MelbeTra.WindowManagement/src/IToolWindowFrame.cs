using System;

namespace JetBrains.MelbeTra.WindowManagement
{
  /// <summary>
  /// A frame hosts one content and acts as its holder. Show and Hide keep the active window
  /// unchanged, Activate moves focus, and Close is final: once Closed is true the frame can't be
  /// reactivated. Disposable, so its owner must release it.
  /// </summary>
  public interface IToolWindowFrame : IToolWindowContentHolder, IDisposable
  {
    /// <summary>
    /// Hosted content
    /// </summary>
    IToolWindowContent Content { get; set; }

    /// <summary>
    /// Descriptor of the window
    /// </summary>
    ToolWindowDescriptor Descriptor { get; }

    /// <summary>
    /// Shows the window maintaining the active window state
    /// </summary>
    void Show();

    /// <summary>
    /// Hides the window maintaining the active window state
    /// </summary>
    void Hide();

    /// <summary>
    /// Shows the window and activates it, shouldn't activate the window if already activated
    /// </summary>
    void Activate();

    /// <summary>
    /// Closes the window - when closed it can't be reactivated anymore
    /// </summary>
    void Close();

    /// <summary>
    /// Activation fired when either the content or the window itself is activated (brought to focus) after being hidden
    /// </summary>
    event EventHandler Activated;

    /// <summary>
    /// True if this window is closed
    /// </summary>
    bool Closed { get; }
  }
}
