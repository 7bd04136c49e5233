/*
 * Offers, for a standalone statement position, only the method-group items from ordinary code
 * completion, each set to end with a semicolon.
 */
using System.Collections;

using JetBrains.MelbeTra.CodeInsight.Editor.Actions.CodeCompletion;
using JetBrains.MelbeTra.Psi.ExpectedTypes;

namespace JetBrains.MelbeTra.CodeInsight.Editor.Actions.CodeCompletion {
  public class StatementSmartCompletionType : ISmartCompletionType {
    public StatementSmartCompletionType() {
    }
    
    public IList GetResult(SmartCodeCompletionContext smartCodeCompletionContext)
    {
      IList result = new ArrayList();
      
      CodeCompletionHandler codeCompletionProvider = new CodeCompletionHandler(smartCodeCompletionContext.ShowSignatures);
      // A null result from ordinary completion is passed on as null. Every item in a non-null
      // result must be a LookupItemBase, or the loop's cast throws.
      IList itemsToSkip = codeCompletionProvider.GetResult(smartCodeCompletionContext);
      if (itemsToSkip == null) {
        return null;
      }
      
      foreach (LookupItemBase item in itemsToSkip) {
        MethodSetLookupItem setItem = item as MethodSetLookupItem;
        if (setItem != null) {
          // Non-method items are dropped, and the kept method sets are changed in place.
          setItem.TailType = TailType.Semicolon;
          result.Add(setItem);
        }
      }

      return result;
    }
  }
}
