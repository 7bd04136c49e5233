using JetBrains.MelbeTra.Actions;
using JetBrains.MelbeTra.Editor;
using PsiViewer;

namespace MelbeTra
{
  /// <summary>
  /// Action to show the PSI viewer for the active document
  /// </summary>
  internal class ViewPsiForActiveDocumentAction : JetBrains.MelbeTra.Actions.Action
  {
    public override string Description
    {
      get { return "Show PSI viewer bound to the active document and navidate to the element selected in the code editor"; }
    }

    public override bool IsAvailable(IDataContext context)
    {
      return (IEditor) context.GetData("editor") != null;
    }

    public override void Execute(IDataContext invocationContext)
    {
      // The viewer is modal and is disposed when it closes. Execute does not read the data
      // context.
      using (PsiViewerForm form = new PsiViewerForm())
      {
        form.ShowDialog(true);
      }
    }
  }
}
