/*
 * Starts type-name completion in the editor from the data context through
 * CodeCompletionController, and is available only where that context yields a source file.
 */
using JetBrains.MelbeTra.Actions;
using JetBrains.MelbeTra.CodeInsight.Editor.Actions.CodeCompletion;
using JetBrains.MelbeTra.Editor;
using Resources = JetBrains.MelbeTra.Resources;

namespace MelbeTra
{
  /// <summary>
  /// Action to complete type names
  /// </summary>
  public class TypeNameCompletionAction : JetBrains.MelbeTra.Actions.Action
  {
    public override string Description
    {
      get
      {
        return Resources.Messages.GetMessage("IDS_ACTION_TYPENAMECOMPLETION");
      }
    }

    public override bool IsAvailable(IDataContext context)
    {
      return DataContextUtil.GetSourceFileFromDataContext(context) != null;
    }

    public override void Execute (IDataContext invocationContext)
    {
      // Execute repeats the availability check, so calls outside a source file do nothing.
      if (!IsAvailable (invocationContext))
        return;

      CodeCompletionController.Instance.Execute(
        (IEditor)invocationContext.GetData ("editor"), 
        CodeCompletionType.TypeNameCompletion);
    }
  }
}
