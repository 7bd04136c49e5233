using System.Windows.Forms;

namespace MelbeTra.OptionsUI
{
  /// <summary>
  /// One page of the options dialog; OnOk applies the page's values. In the core so that a
  /// language's assembly can give pages to the add-in's dialog.
  /// </summary>
  public interface IOptionPage
  {
    UserControl Control
    {
      get;
    }

    void OnOk();
    void InitializeUI();
    /// <summary>
    /// Called when the page is activated or deactivated, as given by the flag.
    /// </summary>
    void OnActivated(bool activated);
  }
}
