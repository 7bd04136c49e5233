/*
 * Describes the active text editor to DevExpress. A static constructor registers the editor name
 * with its edit, item, view info and painter types, and AutoHeight is turned off.
 */
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.Repository;


namespace JetBrains.MelbeTra.CommonControls.ActiveRichText
{
	public class ActiveTextRepositoryItem : RepositoryItem
	{
		#region Static registration

    /// <summary>
    /// Static constructors run once, before the type is first used, so this registration happens at
    /// most once per application domain.
    /// </summary>
    static ActiveTextRepositoryItem()
    {
      EditorRegistrationInfo.Default.Editors.Add(new EditorClassInfo(
            "ActiveTextEdit", 
            typeof (ActiveTextEdit),
            typeof (ActiveTextRepositoryItem), 
            typeof (ActiveTextViewInfo),
            new ActiveTextPainter(),
            false));
    }
		#endregion

    public override void Assign(RepositoryItem item)
    {
      ActiveTextRepositoryItem source = item as ActiveTextRepositoryItem;
      // The finally block keeps EndUpdate paired with BeginUpdate even if base.Assign throws.
      // Apart from the type check, there is no property of this class to copy.
      BeginUpdate();
      try
      {
        base.Assign(item);
        if (source == null) return;
      }
      finally
      {
        EndUpdate();
      }
    }

    #region PROPERTIES
    public override string EditorTypeName { get { return "ActiveTextEdit"; } }
    public override bool AutoHeight       { get { return false; } }
    #endregion
	}
}
