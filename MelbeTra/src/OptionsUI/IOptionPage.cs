/*
 * Declares an options page with its control and its init, OK and activation hooks, plus a provider
 * listing page infos.
 */
using System.Windows.Forms;

namespace MelbeTra.OptionsUI
{
  public interface IOptionPage
  {
    UserControl Control
    {
      get;
    }

    void OnOk();
    void InitializeUI();
    void OnActivated(bool activated);
  }

  public interface IOptionPagesInfo
  {
    OptionPageInfo[] Pages
    {
      get;
    }
  }
}
