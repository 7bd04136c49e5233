using System.Windows.Forms;

namespace JetBrains.MelbeTra.OptionsUI
{
  /// <summary>
  /// A page of the options dialog ([OptionsPage], made with the dialog's IOptionsUI). Control is
  /// what it shows (none for a page that only groups others); all pages are made before any is
  /// initialized. On OK every page is validated, and then applies its values.
  /// </summary>
  public interface IOptionsPage
  {
    Control Control { get; }
    void InitializeUI();
    void OnActivated(bool activated);
    bool ValidatePage();
    bool OnOk();
  }
}
