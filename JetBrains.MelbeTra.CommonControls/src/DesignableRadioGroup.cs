/*
 * Radio group with the default font whose Properties returns a new, separate settings object in
 * design mode.
 */
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
namespace JetBrains.MelbeTra.CommonControls
{
  public class DesignableRadioGroup : RadioGroup
  {
    public DesignableRadioGroup()
    {
      Font = DefaultFont;
    }

    public new RepositoryItemRadioGroup Properties
    {
      get { return DesignMode ? new RepositoryItemRadioGroup() : base.Properties; }
    }
  }
}
