/*
 * Offers a one-letter name for a loop index that does not clash with variables visible at the
 * template position. It finds the token at the expression offset in the edited file and gets the
 * visible variables there through MacroUtil.GetVisibleVariables. It then returns the first free
 * letter from 'i' onward as a single lookup item.
 */
namespace JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.LiveTemplates
{
  using JetBrains.MelbeTra.CodeInsight.Editor.Actions.CodeCompletion;
  using JetBrains.MelbeTra.ProjectModel;
  using JetBrains.MelbeTra.Psi;
  using JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.Lookup;
  using JetBrains.MelbeTra.Util;
  using JetBrains.MelbeTra.Resources;

  ///<summary>
  ///Суггестит имя индекс переменной.
  ///</summary>
  public class SuggestIndexVariableMacro : IMacro
  {
    public SuggestIndexVariableMacro()
    {
    }

    public string Name
    {
      get { return "suggestIndexVariable"; }
    }
    
    public string Description
    {
      get { return "Suggest name for an index variable"; }
    }

    public string LongDescription
    {
      get { return ResourcesMessages.GetSuggestIndexVariableMacroDescription(); }
    }

    public string PlaceholderValue
    {
      get { return "a"; }
    }

    public MacroParameterDescription[] ParameterDescriptions
    {
      get
      {
        MacroParameterDescription[] parameters = new MacroParameterDescription[]
        {
        };
        return parameters;
      }
    }

    public string EvaluateQuickResult(IMacroParameter[] parameters, IExpressionContext context)
    {
      // Returns null, so this macro supplies a value only through EvaluateLookupItems.
      return null;
    }

    public ILookupItem[] EvaluateLookupItems(IMacroParameter[] parameters, IExpressionContext context)
    {
      IProjectItem projectItem = context.Editor.Document.ProjectItem;
      // Documents are committed first, so the PSI tree matches the typed text before the token at
      // the offset is looked up.
      Psi.PsiManager.GetInstance(projectItem.GetSolution()).CommitAllDocuments();
      IFile psiFile = Psi.PsiManager.GetInstance(projectItem.GetSolution()).GetPsiFile(projectItem);
      // Returns null when there is no PSI file or no token at the offset.
      if (psiFile == null)
        return null;

      ITreeNode element = psiFile.ToTreeNode().FindTokenAt(context.ExpressionOffset);
      if (element == null)
        return null;

      // An empty prefix takes every visible variable into account.
      IVariable[] variables = MacroUtil.GetVisibleVariables(element.ToElement(), "");

      // Tries the 18 letters from 'i' to 'z'. A letter counts as taken when a visible variable of
      // that name has no declaration, or when its first declaration's name does not cover the
      // token at the offset. The variable the template is declaring therefore does not block its
      // own name. Example: with i and j declared elsewhere, "k" is returned.
      for (char suggestion = 'i'; suggestion <= 'z'; suggestion++)
      {
        bool found = false;
        foreach (IVariable variable in variables)
        {
          if (variable.ShortName == suggestion.ToString())
          {
            IDeclaration[] declarations = variable.GetDeclarations();
            if (declarations.Length == 0) 
            {
              found = true;
              break;
            }
            
            IDeclarationNode declarationNode = (IDeclarationNode)declarations[0].ToTreeNode();
            TextRange nameRange = declarationNode.GetNameRange();
            if (!nameRange.Contains(element.GetRange()))
            {
              found = true;
              break;
            }
          }
        }

        if (!found) 
          return new ILookupItem[] {new TextLookupItem(suggestion.ToString())};
      }
      // When all 18 letters are taken, it falls back to "i" anyway.
      return new ILookupItem[] {new TextLookupItem("i")};
    }
  }
}
