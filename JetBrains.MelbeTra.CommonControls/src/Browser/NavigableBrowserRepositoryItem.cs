/*
 * Declares an empty DevExpress repository item type with only a parameterless constructor.
 */
using DevExpress.XtraEditors.Repository;

namespace JetBrains.MelbeTra.CommonControls.Browser
{
  public class NavigableBrowserRepositoryItem : RepositoryItem
  {
    public NavigableBrowserRepositoryItem()
    {
    }
  }
}
