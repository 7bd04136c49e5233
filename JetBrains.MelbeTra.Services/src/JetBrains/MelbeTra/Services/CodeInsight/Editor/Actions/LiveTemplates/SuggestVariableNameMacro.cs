/*
 * Offers names for a new variable, starting from the candidates ExpressionUtil.SuggestNames gives
 * for the expression context. It drops candidates already used by variables visible at the
 * template position, as reported by MacroUtil.GetVisibleVariables. When every candidate is used,
 * it numbers the first one until it finds a free name. Each remaining name becomes a text lookup
 * item.
 */
namespace JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.LiveTemplates
{
  using System.Collections;
  using JetBrains.MelbeTra.CodeInsight.Editor.Actions.CodeCompletion;
  using JetBrains.MelbeTra.ProjectModel;
  using JetBrains.MelbeTra.Psi;
  using JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.Lookup;
  using JetBrains.MelbeTra.Util;
  using JetBrains.MelbeTra.Resources;

  ///<summary>
  ///Суггестит имя переменной.
  ///</summary>
  public class SuggestVariableNameMacro : IMacro
  {
    public SuggestVariableNameMacro()
    {
    }

    public string Name
    {
      get { return "suggestVariableName"; }
    }
    
    public string Description
    {
      get { return "Suggest name for a variable"; }
    }

    public string LongDescription
    {
      get { return ResourcesMessages.GetSuggestVariableNameMacroDescription(); }
    }

    public string PlaceholderValue
    {
      get { return "a"; }
    }

    public string EvaluateQuickResult(IMacroParameter[] parameters, IExpressionContext context)
    {
      // Returns null, so names come only from EvaluateLookupItems.
      return null;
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

    /// <summary>
    /// Returns null when GetNames finds nothing; otherwise it returns one text item per name, in
    /// the order GetNames gives.
    /// </summary>
    public ILookupItem[] EvaluateLookupItems(IMacroParameter[] parameters, IExpressionContext context)
    {
      string[] names = GetNames(context);
      if (names == null || names.Length < 1)
        return null;
      ILookupItem[] result = new ILookupItem[names.Length];
      for (int i = 0; i < names.Length; i++)
        result[i] = new TextLookupItem(names[i]);
      return result;
    }

    private string[] GetNames(IExpressionContext expressionContext)
    {
      // Without any candidate names there is nothing to offer.
      string[] shortNames = ExpressionUtil.SuggestNames(expressionContext);
      if (shortNames == null || shortNames.Length == 0)
        return null;

      IProjectItem projectItem = expressionContext.Editor.Document.ProjectItem;
      IFile psiFile = JetBrains.MelbeTra.Psi.PsiManager.GetInstance(projectItem.GetSolution()).GetPsiFile(projectItem);
      // Returns null when there is no PSI file or no token at the offset.
      if (psiFile == null)
        return null;

      ITreeNode element = psiFile.ToTreeNode().FindTokenAt(expressionContext.ExpressionOffset);
      if (element == null)
        return null;

      IVariable[] variables = MacroUtil.GetVisibleVariables(element.ToElement(), "");
      // This is a working copy of the candidates. The name of each visible variable is struck out,
      // except a variable whose first declaration's name covers the token at the offset, since
      // that is the variable being named. ArrayList.Remove drops only the first occurrence of a
      // name.
      ArrayList names = new ArrayList(shortNames);
      foreach (IVariable variable in variables)
      {
        IDeclaration[] declarations = variable.GetDeclarations();
        if (declarations.Length > 0)
        {
          IDeclarationNode declarationNode = (IDeclarationNode)declarations[0].ToTreeNode();
          if (declarationNode.GetNameRange().Contains(element.GetRange()))
            continue;
        }
        names.Remove(variable.ShortName);
      }

      // Every candidate is used, so the first candidate gets a number appended, counting from 1.
      // Example: "count", with count and count1 both visible, gives "count2". A variable without
      // declarations also blocks a name. The loop ends because only finitely many visible names
      // exist.
      if (names.Count == 0)
      {
        string baseName = shortNames[0];
        for (int i = 1; ; i++)
        {
          string name = baseName + i.ToString();
          bool found = false;
          foreach (IVariable variable in variables)
          {
            if (variable.ShortName.Equals(name))
            {
              IDeclaration[] declarations = variable.GetDeclarations();
              if (declarations.Length == 0)
              {
                found = true;
                break;
              }
              
              IDeclarationNode declarationNode = (IDeclarationNode)declarations[0].ToTreeNode();
              if (!declarationNode.GetNameRange().Contains(element.GetRange()))
              {
                found = true;
                break;
              }
            }
          }

          if (!found) 
            return new string[] {name};
        }
      }
      else
      {
        // Removes repeated names before the rest is returned.
        HashSet nameSet = new HashSet(names);
        return (string[])nameSet.ToArray(typeof(string));
      }
    }
  }
}
