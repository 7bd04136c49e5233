/*
 * Keeps only those ordinary completion results whose method fits a given delegate. For a
 * method-set item only its first method is checked. For a declared-element item, the element is
 * used only if it is a method. Items with no method are removed. Removals are collected first and
 * made after the loop.
 */
namespace JetBrains.MelbeTra.CodeInsight.Editor.Actions.CodeCompletion
{
  using System;
  using System.Collections;
  public class DelegateSmartCompletionType : ISmartCompletionType
  { 
    private JetBrains.MelbeTra.Psi.IDelegate myDelegate;

    public DelegateSmartCompletionType(JetBrains.MelbeTra.Psi.IDelegate d) {
      myDelegate = d;
    }

    public IList GetResult(SmartCodeCompletionContext smartCodeCompletionContext) {
      CodeCompletionHandler ccHandler = new CodeCompletionHandler(smartCodeCompletionContext.ShowSignatures);
      IList result = ccHandler.GetResult(smartCodeCompletionContext);
      
      ArrayList toRemove = new ArrayList();

      foreach (LookupItemBase item in result) {
        Psi.IMethod method = null;
        MethodSetLookupItem item1 = item as MethodSetLookupItem; 
        if (item1 != null) {
          method = item1.Methods[0];
        }

        if (method == null) {
          DeclaredElementLookupItem item2 = item as DeclaredElementLookupItem; 
          if (item2 != null && item2.ElementInfo.GetSymbolType() == Psi.DeclaredElementType.METHOD) {
            method = item2.ElementInfo.GetDeclaredElement() as Psi.IMethod; 
          }
        }
        if (method != null) {
          Psi.InvocableSignature s1 = myDelegate.Signature;
          Psi.InvocableSignature s2 = method.Signature;

          // A method fits when its return type is equal, its parameter count is the same, and each
          // parameter matches by position in both kind and type.
          if (myDelegate.ReturnType.Equals(method.ReturnType) && s1.ParameterCount == s2.ParameterCount) {
            bool match = true;

            for (int i = 0; i < s1.ParameterCount; i++) {
              if (s1.GetParameterKind(i) != s2.GetParameterKind(i) ||
                !s1.GetParameterType(i).Equals(s2.GetParameterType(i))) { 
                match = false;
                break;
              }
            }
            if (match) {
              continue;
            } 
          }

        }
        toRemove.Add(item);  
      }

      foreach (LookupItemBase item in toRemove) {
        result.Remove(item); 
      }
      return result;
    }
  }
}
