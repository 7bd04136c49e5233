/*
 * Combo box editor with the default font whose Properties returns a new, separate settings object
 * in design mode.
 */
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
namespace JetBrains.MelbeTra.CommonControls
{
  public class DesignableComboBoxEdit : ComboBoxEdit
  {
    public DesignableComboBoxEdit()
    {
      Font = DefaultFont;
    }
    public new RepositoryItemComboBox Properties
    {
      get { return DesignMode ? new RepositoryItemComboBox() : base.Properties; }
    }
  }
}
