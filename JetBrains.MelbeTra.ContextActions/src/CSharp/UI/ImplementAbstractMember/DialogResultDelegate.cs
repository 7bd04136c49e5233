/*
 * A callback type that receives the DialogResult value from a Windows Forms dialog.
 */
namespace JetBrains.MelbeTra.ContextActions.CSharp.UI.ImplementAbstractMember
{
  using System.Windows.Forms;

  public delegate void DialogResultDelegate(DialogResult res);
}
