/*
 * Starts smart code completion in the editor from the data context through
 * CodeCompletionController, and is available only where that context yields a source file.
 */
using JetBrains.MelbeTra.Actions;
using JetBrains.MelbeTra.CodeInsight.Editor.Actions.CodeCompletion;
using JetBrains.MelbeTra.Editor;
using Resources = JetBrains.MelbeTra.Resources;

namespace MelbeTra
{
  /// <summary>
  /// Action to invoke smart code completion
  /// </summary>
  internal class SmartCodeCompletionAction : JetBrains.MelbeTra.Actions.Action
  {
    public override string Description
    {
      get
      {
        return Resources.Messages.GetMessage("IDS_ACTION_SMARTCOMPLETION");
      }
    }
    
    public override void Execute (IDataContext invocationContext)
    {
      // Execute repeats the availability check, so calls outside a source file do nothing.
      if (!IsAvailable (invocationContext))
        return;

      CodeCompletionController.Instance.Execute(
        (IEditor)invocationContext.GetData ("editor"), 
        CodeCompletionType.SmartCompletion);
    }
	  
    public override bool IsAvailable(JetBrains.MelbeTra.Actions.IDataContext context)
    {
      return DataContextUtil.GetSourceFileFromDataContext(context) != null;
    } 

  }
}
