/*
 * Wraps the code in the active editor with a template by delegating to
 * Surround.SurroundController. It is available where the data context yields a source file, and
 * Execute does nothing when no editor is present.
 */
using JetBrains.MelbeTra.Actions;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Tips;
using Resources = JetBrains.MelbeTra.Resources;

namespace MelbeTra
{
  /// <summary>
  /// Action to surround the code in the editor with a template
  /// </summary>
  public class SurroundAction : JetBrains.MelbeTra.Actions.Action
  {
    public override string Description
    {
      get { return Resources.Messages.GetMessage("IDS_ACTION_SURROUND"); }
    }

    public override void Execute(IDataContext invocationContext)
    {
      IEditor editor = (IEditor) invocationContext.GetData("editor");
      if (editor == null)
        return;
      // Feature usage is recorded only after an editor has been found.
      TipsManager.Instance.FeatureIsUsed("SurroundWith");
      Surround.SurroundController.Instance.Execute(editor);
    }

    public override bool IsAvailable(IDataContext context)
    {
      return DataContextUtil.GetSourceFileFromDataContext(context) != null;
    }
  }
}
