using JetBrains.MelbeTra.Actions;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.PsiViewer;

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
      // The viewer is modal and is disposed when it closes. Its model is the context's
      // solution.
      using (PsiViewerForm form = new PsiViewerForm(new PsiViewerModel((JetBrains.MelbeTra.ProjectModel.ISolution) invocationContext.GetData("solution"))))
      {
        form.ShowDialog(true);
      }
    }
  }
}
