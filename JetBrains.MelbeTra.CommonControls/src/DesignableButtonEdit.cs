/*
 * Button editor with the default font, whose Properties returns a new, separate settings object in
 * design mode and is hidden from designer serialization.
 */
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
namespace JetBrains.MelbeTra.CommonControls
{
  public class DesignableButtonEdit : ButtonEdit
  {
    public DesignableButtonEdit()
    {
      Font = DefaultFont;
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public new RepositoryItemButtonEdit Properties
    {
      get { return DesignMode ? new RepositoryItemButtonEdit() : base.Properties; }
    }
  }
}
