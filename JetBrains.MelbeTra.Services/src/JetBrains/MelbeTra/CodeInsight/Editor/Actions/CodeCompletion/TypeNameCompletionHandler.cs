/*
 * Produces type-name completion. Every class, interface, struct, enum and delegate whose short
 * name starts with the typed prefix is collected from the project's declarations cache. The list
 * keeps types visible from the current project, and NewStatementRule and AttributeListRule may
 * then adjust it. TypeNameCompletionContext starts a handler per calculation.
 * TypeNameCodeCompletionResultItem shows each type with a grey namespace suffix.
 */
using System;
using System.Collections;

using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Caches;
using JetBrains.MelbeTra.CodeInsight.Editor.Actions.CodeCompletion;
using JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.Lookup;
using JetBrains.MelbeTra.Psi.ExpectedTypes;
using JetBrains.UI.RichText;
using JetBrains.MelbeTra.Psi.CodeStyle;
using JetBrains.MelbeTra.CodeInsight.CodeCompletion;
using JetBrains.MelbeTra.CodeInsight.CodeCompletion.Rules;
using JetBrains.MelbeTra.CodeInsight.Editor.Actions.Generate;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.CodeInsight.Editor.Actions;
using JetBrains.MelbeTra.Util;
using StringUtil=JetBrains.MelbeTra.Util.StringUtil;
using TextRange=JetBrains.MelbeTra.Util.TextRange;

namespace JetBrains.MelbeTra.CodeInsight.Editor.Actions.CodeCompletion {
	public class TypeNameCodeCompletionResultItem : DeclaredElementLookupItem {
    public TypeNameCodeCompletionResultItem(IDeclaredElementInfo declaredElementInfo) : base(declaredElementInfo) {}

    public override RichText DisplayName
    {
      get
      {
        // Appends to the result of Clone rather than to base.DisplayName, so the suffix is added
        // to a fresh value on each read.
        RichText result = (RichText)base.DisplayName.Clone();
        EvaluateDisplayName(result);
        return result;
      }
    }

    protected override void OnInitialize()
    {
      base.OnInitialize();
    }

    private void EvaluateDisplayName(RichText displayName) {
      // Grey styling covers only the text appended after startLength. When SplitName yields no
      // namespace, that range is empty.
      int startLength = displayName.Length;

      string namespaceString;
      StringUtil.SplitName(ElementInfo.QualifiedName, out namespaceString);

      if (namespaceString != null) {
        displayName.Append(String.Format(" (in {0})", namespaceString));
      }

      LookupUtil.AddGray(displayName, new TextRange(startLength, displayName.Length));
    }
	}

  public class TypeNameCompletionContext : CodeCompletionContext {
    public TypeNameCompletionContext(IEditor editor, bool showSignatures) : base(editor, showSignatures) {
    }

    protected override IList PrecalculateResult() {
      TypeNameCompletionHandler provider = new TypeNameCompletionHandler();
      return provider.GetResult(this);
    }
  }

  public class TypeNameCompletionHandler {
    /// <summary>
    /// Static, so both rules are shared by every handler instance.
    /// </summary>
    static NewStatementRule ourNewStatementRule = new NewStatementRule();
    static AttributeListRule ourAttributeListRule = new AttributeListRule();

    public TypeNameCompletionHandler() {
    }
    
    public IList GetResult(TypeNameCompletionContext context) {
      string prefixString = context.GetPrefix();
      
      // Without a typed prefix the result is null rather than an empty list.
      if (prefixString==null || prefixString.Length==0) {
        return null;
      }
      
      IList result = new ArrayList();

      IProject project = context.TreeNode.ToElement().GetContainingFile().GetProject();
      IDeclarationsCache cache = context.TreeNode.ToElement().GetManager().GetDeclarationsCache(DeclarationsCacheScope.ProjectScope(project, true));
      ArrayList candidates = new ArrayList();

      foreach (string s in cache.GetAllShortNames()) {
        // Matching is a case-insensitive prefix test, so "str" matches "StringBuilder". Every
        // element that shares a matching short name is a candidate.
        if (s.ToLower().StartsWith(prefixString.ToLower())) {
          candidates.AddRange(cache.GetElementsByShortName(s));
        }
      }

      foreach (IDeclaredElementInfo info in candidates) {
        // Candidates of other symbol kinds are skipped.
        switch (info.GetSymbolType()) {
          case DeclaredElementType.CLASS:
          case DeclaredElementType.INTERFACE:
          case DeclaredElementType.STRUCT:
          case DeclaredElementType.ENUM:
          case DeclaredElementType.DELEGATE:
            // Private types are always excluded. Internal types are kept only when their project
            // item belongs to the current project, and one with no project item is excluded.
            if (info.GetAccessRights() != AccessRights.PRIVATE && !(info.GetAccessRights() == AccessRights.INTERNAL && (info.ProjectItem == null || !project.Equals(info.ProjectItem.GetProject())))) {
              LookupItemBase item = CodeCompletionResultItemFactory.CreateTypeNameCompletionItem(info, context);
              result.Add(item);
            }
            break;
        }
      }
      
      // The rules run after filtering and may change the list in place.
      if (ourNewStatementRule.IsApplicable(context)) {
        ourNewStatementRule.Apply(context, result);
      }

      if (ourAttributeListRule.IsApplicable(context)) {
        ourAttributeListRule.Apply(context, result);
      }
      
      return result;
    }
  }
}
