/*
 * Runs basic code completion for the editor in the data context, and is available only when that
 * context yields a source file.
 */
using JetBrains.MelbeTra.Actions;
using JetBrains.MelbeTra.CodeInsight.Editor;
using JetBrains.MelbeTra.CodeInsight.Editor.Actions.CodeCompletion;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Resources;

namespace MelbeTra
{
  internal class CodeCompletionAction : Action
  {
    public static string ActionDescription { get { return Messages.GetMessage("IDS_ACTION_COMPLETION"); } }
    public override string Description { get { return ActionDescription; } }
    public override void Execute(IDataContext invocationContext)
    {
      if (! IsAvailable(invocationContext)) return;
      // NotSupportedException is the fallback signal: it is thrown when completion is set to use
      // Visual Studio's own, or when the controller reports that it did not run.
      // VSDelegatingActionBase catches it and runs the VS command instead.
      if (CodeCompletionController.Instance.UseVSCompletion)
        throw new System.NotSupportedException();
      else
        if (! CodeCompletionController.Instance.Execute(
          (IEditor)invocationContext.GetData("editor"),
          CodeCompletionType.BasicCompletion))
          throw new System.NotSupportedException();
    }

    public override bool IsAvailable(IDataContext context)
    {
      return DataContextUtil.GetSourceFileFromDataContext(context) != null;
    }
  }
}
