/*
 * Macro that yields the fully qualified name of the namespace declaration around the template's
 * expression offset. It takes no parameters and gives no quick result, so its value comes only
 * through the lookup list. EvaluateLookupItems wraps the text from Evaluate, which commits pending
 * edits, finds the token before the offset in the PSI tree and walks up to the containing
 * namespace declaration.
 */
using JetBrains.MelbeTra.CodeInsight.Editor.Actions.CodeCompletion;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.Lookup;
using JetBrains.MelbeTra.Resources;

namespace JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.LiveTemplates
{
  public class CurrentNamespaceMacro : IMacro
  {
    public CurrentNamespaceMacro()
    {
    }


    public string Name
    {
      get { return "getCurrentNamespace"; }
    }

    public string Description
    {
      get { return "Containing namespace"; }
    }

    public string LongDescription
    {
      get { return ResourcesMessages.GetCurrentNamespaceMacroDescription(); }
    }

    public MacroParameterDescription[] ParameterDescriptions
    {
      get
      {
        return new MacroParameterDescription[] {};
      }
    }

    public string PlaceholderValue
    {
      get
      {
        return "a";
      }
    }

    /// <summary>
    /// Always null, so this macro contributes no quick value.
    /// </summary>
    public string EvaluateQuickResult(IMacroParameter[] parameters, IExpressionContext context)
    {
      return null;
    }

    /// <summary>
    /// Returns null when the document has no PSI file. It returns an empty string when no token
    /// precedes the offset or the token lies outside any namespace. Either value still becomes the
    /// text of the single lookup item.
    /// </summary>
    string Evaluate(IExpressionContext context)
    {
      PsiManager psiMgr = PsiManager.GetInstance(context.TemplateResult.Context.Solution);
      // Commit pending document changes so that the PSI tree matches the editor text before it is
      // searched by offset.
      psiMgr.CommitAllDocuments();
      IFile file = psiMgr.GetPsiFile(context.TemplateResult.Context.Editor.Document.ProjectItem);
      if (file == null)
        return null;
      IFileNode fileNode = (IFileNode) file.ToTreeNode();
      ITokenNode token = fileNode.FindTokenBefore(context.ExpressionOffset);
      if(token == null) return "";
      INamespaceDeclaration containingNamespace = token.ToElement().GetContainingNamespaceDeclaration();
      if(containingNamespace == null)
        return "";
      INamespace result = (INamespace) containingNamespace.DeclaredElement;
      return result.QualifiedName;
    }

    public ILookupItem[] EvaluateLookupItems(IMacroParameter[] parameters, IExpressionContext context)
    {
      return new ILookupItem[]
        {
          new TextLookupItem(Evaluate(context))
        };
    }
  }

}
