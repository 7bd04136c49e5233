/*
 * Stands in for the host's UI manager where the shell has none, keeping only what a modal progress
 * window touches. SetWaitCursor sets the Windows Forms wait cursor, OnShellStartup and Init do
 * nothing, and GetMainWindow returns null. Window events take their handlers and drop them, and
 * every other member throws NotSupportedException.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using JetBrains.MelbeTra.CodeInsight.QuickFixes;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.IDE.Search.FindResults;
using JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.Lookup;
using JetBrains.MelbeTra.UI;
using JetBrains.UI.RichText;

namespace DupCodeSearch.Tests
{
  /// <summary>
  /// The host's UI as the test shell lacks it (the add-in's own UIManager needs the host's services):
  /// enough for a modal progress window, which sets the wait cursor and is owned by the main window.
  /// Test code, not a program part; everything else is refused.
  /// </summary>
  internal class HostUIManager : UIManager
  {
    /// <summary>
    /// Sets the standard wait cursor through Cursor.Current; no member here puts it back.
    /// </summary>
    public override void SetWaitCursor() { Cursor.Current = Cursors.WaitCursor; }
    /// <summary>
    /// No host main window exists here, so this is null, and any caller must handle a null window.
    /// </summary>
    public override IWindow GetMainWindow() { return null; }
    /// <summary>
    /// Nothing to start or set up, so both calls are no-ops and may be repeated.
    /// </summary>
    public override void OnShellStartup() { }
    public override void Init() { }

    /// <summary>
    /// From here on, members throw NotSupportedException, so a use beyond the progress window stops
    /// at once instead of acting on a host that is not there.
    /// </summary>
    public override Form GetForm(Type formType) { throw new NotSupportedException(); }
    public override Form GetForm(Type formType, params object[] args) { throw new NotSupportedException(); }
    public override IToolWindow GetToolWindow(string name) { throw new NotSupportedException(); }
    /// <summary>
    /// Property getters throw as well, so even reading one fails.
    /// </summary>
    public override bool IsApplicationActive { get { throw new NotSupportedException(); } }
    public override bool OpenDocumentWindow(string fullFileName) { throw new NotSupportedException(); }
    public override ILookupWindowManager LookupWindowManager { get { throw new NotSupportedException(); } }
    public override IQuickFixUI QuickFixUI { get { throw new NotSupportedException(); } }
    public override IFindWindowsManager FindWindowsManager { get { throw new NotSupportedException(); } }
    public override IToolWindow FindResultsToolWindow { get { throw new NotSupportedException(); } }
    /// <summary>
    /// The event accessors store nothing: adding or removing a handler never fails, and no handler
    /// is ever called.
    /// </summary>
    public override event WindowEventHandler WindowActivated { add { } remove { } }
    public override event WindowEventHandler WindowCreated { add { } remove { } }
    public override event WindowEventHandler WindowDestroyed { add { } remove { } }
    public override event WindowEventHandler WindowGotFocus { add { } remove { } }
    public override IWindow GetFocusedWindow() { throw new NotSupportedException(); }
    public override void ShowPopupMenu(string menuID, Point point) { throw new NotSupportedException(); }
    public override void CenterMainWindow(Form form) { throw new NotSupportedException(); }
    public override void TopLeftCorner(Form form) { throw new NotSupportedException(); }
    public override Rectangle WorkingArea { get { throw new NotSupportedException(); } }
    public override ITipWindow ShowToolTip(RichText text, IEditor editor, Point screenPoint, RelativeToolTipPosition position) { throw new NotSupportedException(); }
    public override void ShowTips(bool onStartup) { throw new NotSupportedException(); }
  }
}
