/*
 * Spin editor with the default font whose Properties returns a new, separate settings object in
 * design mode and is hidden from designer serialization.
 */
using System.ComponentModel;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
namespace JetBrains.MelbeTra.CommonControls
{
  public class DesignableSpinEdit : SpinEdit
  {
    public DesignableSpinEdit()
    {
      Font = DefaultFont;
    }
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public new RepositoryItemSpinEdit Properties
    {
      get { return DesignMode ? new RepositoryItemSpinEdit() : base.Properties; }
    }
  }
}
