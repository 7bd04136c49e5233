/*
 * Widens the editor selection to the construct that encloses it in the file's PSI tree. Each
 * successful step is recorded with SelectEmbracingConstructTracker, which
 * UnselectEmbracingConstructAction later pops to restore earlier selections.
 */
using JetBrains.MelbeTra.Actions;
using JetBrains.MelbeTra.CodeInsight.Editor.Actions;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Tips;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Resources;

namespace MelbeTra
{
  /// <summary>
  /// Action to select code text embracing selected piece of code to endless depth.
  /// </summary>
  internal class SelectEmbracingConstructAction : JetBrains.MelbeTra.Actions.Action
  {
    public static string ActionDescription
    {
      get { return ResourcesMessages.GetActionSelectEmbracingConstruct(); }
    }

    public override string Description
    {
      get { return ActionDescription; }
    }

    /// <summary>
    /// Available only when the data context resolves to a source file.
    /// </summary>
    public override bool IsAvailable(IDataContext context)
    {
      return DataContextUtil.GetSourceFileFromDataContext(context) != null;
    }

    public override void Execute(IDataContext invocationContext)
    {
      IEditor editor = (IEditor) invocationContext.GetData("editor");
      IProjectItem projectItem = (IProjectItem) invocationContext.GetData("projectItem");
      // A project item without a PSI file ends the action before feature usage is recorded.
      IFile file = PsiManager.PsiFile(projectItem);
      if (file == null)
        return;
      TipsManager.Instance.FeatureIsUsed("ExtendSelection");
      IFileNode fileNode = (IFileNode)((IElement)file).ToTreeNode();
      TextRange selection = editor.SelectionModel.GetSelection();
      TextRange newSelection;
      newSelection = JetBrains.MelbeTra.CodeInsight.Editor.Actions.SelectEmbracingConstruct.Execute(fileNode, selection);
      // An invalid range means there is no enclosing construct, so the selection and the tracker
      // are left as they are. Start receives the old selection before the change and Finish the
      // new one after it, bracketing the selection change.
      if(newSelection.IsValid)
      {
        SelectEmbracingConstructTracker selectEmbracingConstructTracker = SelectEmbracingConstructTracker.GetInstance();
        selectEmbracingConstructTracker.StartSelectEmbracingConstruct(selection);
        editor.SelectionModel.SelectText(newSelection);
        selectEmbracingConstructTracker.FinishSelectEmbracingConstruct(newSelection);
      }
    }
  }
}
