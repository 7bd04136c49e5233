/*
 * Declares per-row lookups for a data grid: choice lists and enabled state.
 */
namespace MelbeTra.DataGridStyles
{
  public interface IChoiceProvider
  {
    string [] GetChoices(int rowNum);
  }

  public interface ISettingsProvider
  {
    bool IsEnabled(int row);
  }
}
