/*
 * Stands in for the parameter-info popup as a shell component in which every member does nothing.
 * The popup and doc-navigation methods are empty, parameter info is reported as unavailable and
 * not shown, autopopup reads as off with a zero delay, and the startup, init and dispose hooks are
 * empty.
 */
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.Lookup;
using JetBrains.MelbeTra.Shell;

namespace JetBrains.MelbeTra.CodeInsight.Editor.Actions.Test
{
  public class TestParameterInfoPopupController : IParameterInfoPopupController, IShellComponent
  {
    #region IParameterInfoPopupController members

    public void PopupParameterInfo(IParameterInfoHandler handler)
    {
    }

    public void ShowDocForPreviousSignature()
    {
    }

    public bool IsParameterInfoAvailableInCurrentContext
    {
      get { return false; }
    }

    public bool IsEditorParameterInfoShown
    {
      get { return false; }
    }

    public void ShowDocForNextSignature()
    {
    }

    /// <summary>
    /// The setter discards the value, so reading back after any write still yields false;
    /// AutopopupDelay below behaves the same way with 0.
    /// </summary>
    public bool AutopopupOn
    {
      get { return false; }
      set { }
    }

    public int AutopopupDelay
    {
      get { return 0; }
      set {}
    }

    public void PopupParameterInfo(IEditor editor, int offset, Psi.IDeclaredElement signature)
    {
    }

    public void PopupParameterInfo(ILookupWindow lookupWindow)
    {
    }

    public void PopupParameterInfo(IEditor editor)
    {
    }

    public void MoveParameterInfoOnTop()
    {
    }

    #endregion

    #region IShellComponent, IComponent members

    public void OnShellStartup()
    {
    }

    public void Init()
    {
    }

    public void Dispose()
    {
    }

    #endregion
  }
}
