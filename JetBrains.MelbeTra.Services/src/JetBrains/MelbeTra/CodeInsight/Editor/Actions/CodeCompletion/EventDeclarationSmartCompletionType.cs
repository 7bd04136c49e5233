/*
 * Narrows ordinary completion results to delegate items and returns the same list, with each other
 * item removed.
 */
namespace JetBrains.MelbeTra.CodeInsight.Editor.Actions.CodeCompletion
{
  using System.Collections;
  
  public class EventDeclarationSmartCompletionType : ISmartCompletionType
  { 
    public EventDeclarationSmartCompletionType() {
    }

    public IList GetResult(SmartCodeCompletionContext smartCodeCompletionContext) {
      CodeCompletionHandler ccHandler = new CodeCompletionHandler(smartCodeCompletionContext.ShowSignatures);
      ArrayList result = new ArrayList();
      
      IList lookupItemsList = ccHandler.GetResult(smartCodeCompletionContext);
      if (lookupItemsList == null) {
        return null; 
      }

      foreach (LookupItemBase item in lookupItemsList) {
        DeclaredElementLookupItem item2 = item as DeclaredElementLookupItem; 
        // Anything that is not a delegate item goes into the list of items to remove.
        if (item2 == null || item2.ElementInfo.GetSymbolType() != Psi.DeclaredElementType.DELEGATE) {
          result.Add(item); 
        } 
      }
      foreach (LookupItemBase item in result) {
        lookupItemsList.Remove(item); 
      }

      return lookupItemsList; 
    }
  }
}
