using System.Windows.Forms;
using IDE;
using JetBrains.MelbeTra.Psi;
using JetBrains.UI.Interop;

namespace JetBrains.MelbeTra.Navigation
{
  /// <summary>
  /// Shows a declared element's declaration in the editor (or, for a compiled one, in the object browser), as the
  /// older NavigationUtil does.
  /// </summary>
  public sealed class Navigator
  {
    private Navigator()
    {
    }

    /// <summary>
    /// precisely puts the caret on the declaration's name, else a caret already inside the declaration stays;
    /// without transferFocus the control that had the focus keeps it.
    /// </summary>
    public static void Navigate(IDeclaredElement element, bool precisely, bool transferFocus)
    {
      INavigationResult result = global::IDE.NavigationUtil.GetNavigationResult(element, precisely);
      if (result == null)
        return;
      Control focused = transferFocus ? null : Control.FromChildHandle(Win32Declarations.GetFocus());
      result.Show();
      if (focused != null)
        focused.Focus();
    }
  }
}
