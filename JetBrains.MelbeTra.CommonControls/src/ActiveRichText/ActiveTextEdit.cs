/*
 * Editor class for active text. Its type name matches the name registered by
 * ActiveTextRepositoryItem, and it reports fixed display text.
 */
using Microsoft.Win32;
using System.Windows.Forms;
using DevExpress.XtraEditors;

using JetBrains.MelbeTra.Resources;
using DevExpress.XtraEditors.Drawing;

namespace JetBrains.MelbeTra.CommonControls.ActiveRichText
{
  public class ActiveTextEdit : BaseEdit
  {
    public ActiveTextEdit()
    {
    }

    public override string EditorTypeName
    {
      get { return "ActiveTextEdit"; }
    }

    public override string Text
    {
      get { return "Actve text"; }
    }

    /// <summary>
    /// This override is empty and does not call the base, so the base editor's mouse-up handling is
    /// skipped.
    /// </summary>
    protected override void OnMouseUp(System.Windows.Forms.MouseEventArgs e)
    {
    }
  }
}
