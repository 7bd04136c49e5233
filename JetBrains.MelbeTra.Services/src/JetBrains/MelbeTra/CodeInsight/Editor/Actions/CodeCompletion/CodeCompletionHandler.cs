/*
 * Builds the list of completion items for one completion request. A symbol table is taken from the
 * reference at the caret; without one, it is built from the interface that qualifies the name of
 * the declaration at the caret. The table's symbols become lookup items through the result-item
 * factory, and each rule in a fixed, ordered list may then append more items. The handler returns
 * null when neither source produced anything, so callers can tell "no completion here" apart from
 * an empty list.
 */
using System;
using System.Collections;

using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Psi.Resolve;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Impl;
using JetBrains.MelbeTra.Psi.Impl.Resolve;

namespace JetBrains.MelbeTra.CodeInsight.Editor.Actions.CodeCompletion {
  public class CodeCompletionHandler {
    /// <summary>
    /// Shared by every handler and filled once by the static constructor; FillResult runs the rules
    /// in this order, so items from earlier rules come first in the result.
    /// </summary>
    private static ArrayList ourRules = new ArrayList();

    static CodeCompletionHandler() {
      ourRules.Add(PropertyNameSameToTypeRule.INSTANCE);
      ourRules.Add(new NewStatementRule());
      ourRules.Add(new DelegateCreationRule());
      ourRules.Add(new NameSuggestionRule());
      ourRules.Add(new UsingNamespaceRule());
      ourRules.Add(new BaseClassesRule());
      ourRules.Add(new AttributeListRule());
      ourRules.Add(new KeywordCompletionRule());
      ourRules.Add(new DocCommentCompletionRule());
      ourRules.Add(new AmbiguityRule());
    }

    private bool myShowSignatures;
    public CodeCompletionHandler(bool showSignatures) {
      myShowSignatures = showSignatures;
    }

    /// <summary>
    /// Returns null unless there is a reference at the caret or the token names a member
    /// declaration whose name is qualified by an interface.
    /// </summary>
    private ISymbolTable CalculateSymbolTable(CodeCompletionContext codeCompletionContext) {
      if (codeCompletionContext.Reference != null) {
        return GetTableByReference(codeCompletionContext.Reference);
      }

      ITreeNode tokenNode = codeCompletionContext.TreeNode;
      IDeclarationNode declaration = SourceDeclarationNavigator.GetDeclarationByNameRange(tokenNode, tokenNode.GetRange());
      if (declaration == null) {
        return null;
      }

      // The declared element must be an overridable member; any other kind of declaration gives no
      // table.
      IOverridableMember overridableMember = ((IDeclaration)declaration.ToElement()).DeclaredElement as IOverridableMember;
      if (overridableMember == null) {
        return null;
      }

      IDeclaredType declaredType = overridableMember.QualifyingInterfaceType;
      IInterface declaredInterface = declaredType == null ? null : declaredType.GetTypeElement() as IInterface;
      if (declaredInterface == null) {
        return null;
      }

      // Only the interface's overridable members are added, all at level 0 and with the interface
      // as their scope.
      SymbolTable result = new SymbolTable();
      IScope scope = declaredInterface as IScope;

      ITypeMember[] members = declaredInterface.GetMembers();
      foreach(ITypeMember member in members) {
        if (member is IOverridableMember) {
          result.AddSymbol((IDeclaredElement)member, scope, 0);
        }
      }

      return result;
    }

    /// <summary>
    /// Appends symbol-table items first, then rule items, to the same list; returns whether
    /// anything counts as a suggestion.
    /// </summary>
    private bool FillResult(ArrayList result, CodeCompletionContext context) {
      long symbolTableCalculationStart = DateTime.Now.Ticks;
      ISymbolTable symbolTable = CalculateSymbolTable(context);
      symbolTableCalculationStart = DateTime.Now.Ticks  - symbolTableCalculationStart;

      if (symbolTable != null) {

        symbolTableCalculationStart = DateTime.Now.Ticks;

        FillResultForSymbolTable(symbolTable, context, result, myShowSignatures);

        symbolTableCalculationStart = DateTime.Now.Ticks  - symbolTableCalculationStart;
      }

      bool suggested = false;
      // Each rule checks the context on its own, so several rules can add items for one request.
      foreach(IRule rule in ourRules) {
        if (rule.IsApplicable(context)) {
          rule.Apply(context, result);
          // Items from the ambiguity rule alone do not count as a suggestion.
          if (!(rule is AmbiguityRule)) {
            suggested = true;
          }
        }
      }
      // A non-null table counts even when it held no names.
      return symbolTable != null || suggested;
    }

    /// <summary>
    /// Walks the table's names in sorted order. With showSignatures false, all methods sharing a
    /// name fold into one method-set item; for example, two overloads of "Run" give a single item
    /// holding both methods. With it true, each method gets its own item.
    /// </summary>
    public static void FillResultForSymbolTable(ISymbolTable symbolTable, CodeCompletionContext context, IList result, bool showSignatures) {
      string[] names = symbolTable.Names("");
      ArrayList allNames = new ArrayList(names);
      allNames.Sort();

      LookupItemBase item = null;

      ArrayList overloadedMethodsInfos = new ArrayList();
      long lookingMethodsTime = 0;
      foreach(string name in allNames) {
        ISymbolInfo[] infos = symbolTable.GetAllSymbolInfos(name);
        overloadedMethodsInfos.Clear();
        foreach(ISymbolInfo info in infos) {
          // Methods are held back here and turned into one item when a non-method symbol of the
          // same name comes up or the name's symbols run out.
          if (info.GetSymbolType() == DeclaredElementType.METHOD) {
            if (!showSignatures) {
              overloadedMethodsInfos.Add(info);
              continue;
            } else {
              item = CodeCompletionResultItemFactory.CreateDeclaredElementItem(info.DeclaredElementInfo, context);
            }
          } else {
            // When methods are pending, this step adds the method-set item built from them, and
            // the current symbol gets no item of its own.
            if (overloadedMethodsInfos.Count == 0) {
              Logger.Assert(info.DeclaredElementInfo != null);
              item = CodeCompletionResultItemFactory.CreateDeclaredElementItem(info.DeclaredElementInfo, context);
            } else {
              long methodSetLookingStart = DateTime.Now.Ticks;
              IMethod[] methods = new IMethod[overloadedMethodsInfos.Count];
              for(int i = 0; i < overloadedMethodsInfos.Count; i++) {
                methods[i] = (IMethod)((IDeclaredElementInfo)overloadedMethodsInfos[i]).GetDeclaredElement();
              }
              item = CodeCompletionResultItemFactory.CreateMethodItem(methods, context);
              methodSetLookingStart = DateTime.Now.Ticks - methodSetLookingStart;
              lookingMethodsTime += methodSetLookingStart;
              overloadedMethodsInfos.Clear();
            }
          }
          result.Add(item);
          // Once a namespace is added, the name's remaining symbols are skipped.
          if (info.GetSymbolType() == DeclaredElementType.NAMESPACE) {
            break;
          }
        }
        // Any methods still pending after the name's last symbol become one method-set item.
        if (overloadedMethodsInfos.Count != 0) {
          long methodSetLookingStart = DateTime.Now.Ticks;
          IMethod[] methods = new IMethod[overloadedMethodsInfos.Count];
          for(int i = 0; i < overloadedMethodsInfos.Count; i++) {
            methods[i] = (IMethod)((IDeclaredElementInfo)overloadedMethodsInfos[i]).GetDeclaredElement();
          }
          result.Add(CodeCompletionResultItemFactory.CreateMethodItem(methods, context));
          methodSetLookingStart = DateTime.Now.Ticks - methodSetLookingStart;
          lookingMethodsTime += methodSetLookingStart;
          overloadedMethodsInfos.Clear();
        }
      }
    }

    /// <summary>
    /// Null means no symbol table and no rule other than the ambiguity rule applied.
    /// </summary>
    public IList GetResult(CodeCompletionContext context) {
      ArrayList result = new ArrayList();
      if (!FillResult(result, context)) {
        return null;
      }
      return result;
    }

    public static ISymbolTable GetTableByReference(ICompleteableReference reference) {
      return reference.GetCompletionSymbolTable();
    }
  }
}
