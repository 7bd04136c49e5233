/*
 * Live-template macro that offers the array-typed variables visible at the expression position as
 * lookup items. It takes no parameters and gives no quick result. GetVariables commits all
 * documents and finds the tree element at the expression offset. It then keeps only the visible
 * variables whose type is an array type. When none are found, a plain array text item is offered
 * instead.
 */
using System.Collections;

using JetBrains.MelbeTra.CodeInsight.Editor.Actions.CodeCompletion;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Services;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.Lookup;
using JetBrains.MelbeTra.Resources;

namespace JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.LiveTemplates
{
  /// <summary>
  /// Represents a macro which suggest an array variable.
  /// </summary>
  public class ArrayVariableMacro : IMacro
  {
    public ArrayVariableMacro()
    {
    }

    /// <summary>
    /// The empty description list matches GetVariables, which returns null whenever any parameter
    /// is given.
    /// </summary>
    public MacroParameterDescription[] ParameterDescriptions
    {
      get
      {
        MacroParameterDescription[] parameterDescriptions = new MacroParameterDescription[0];
        return parameterDescriptions;
      }
    }

    public string Name
    {
      get
      {
        return "arrayVariable";
      }
    }

    public string Description
    {
      get
      {
        return "Suggest an array variable";
      }
    }

    public string LongDescription
    {
      get
      {
        return Resources.ResourcesMessages.GetSuggestArrayVariableMacroDescription();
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
    /// No quick result is given; values come only from EvaluateLookupItems.
    /// </summary>
    public string EvaluateQuickResult(IMacroParameter[] parameters, IExpressionContext context)
    {
      return null;
    }

    public ILookupItem[] EvaluateLookupItems(IMacroParameter[] parameters, IExpressionContext context)
    {
      IVariable[] variables = GetVariables(parameters, context);
      // Null is returned when parameters are given or the document has no PSI file, so there is no
      // lookup at all, unlike the fallback below.
      if (variables == null)
        return null;

      ArrayList result = new ArrayList();
      if (variables.Length > 0)
      {
        foreach (IVariable variable in variables)
          result.Add(new DeclaredElementLookupItem(new DeclaredElementInfo(variable)));
      }
      else
      {
        // With no array variables in scope, the literal text array is offered so the template
        // still has a value.
        result.Add(new TextLookupItem("array"));
      }

      return (ILookupItem[])result.ToArray(typeof(ILookupItem));
    }

    private IVariable[] GetVariables (IMacroParameter[] parameters, IExpressionContext expressionContext)
    {
      if (parameters.Length > 0)
        return null;

      IProjectItem item = expressionContext.Editor.Document.ProjectItem;
      // Committing first makes the PSI tree match the current editor text before the offset is
      // looked up.
      PsiManager.GetInstance(item.GetSolution()).CommitAllDocuments();
      IFile file = PsiManager.GetInstance(item.GetSolution()).GetPsiFile(item);
      if (file == null)
        return null;

      IElement element = file.ToTreeNode().FindNodeAt(new TextRange(expressionContext.ExpressionOffset)).ToElement();
      IVariable[] allVariables = MacroUtil.GetVisibleVariables(element, "");

      ArrayList variables = new ArrayList();
      foreach (IVariable variable in allVariables)
      {
        IType type = variable.Type;
        // Only variables whose type is an array type are kept; every other visible variable is
        // dropped.
        if (type is IArrayType)
          variables.Add(variable);
      }

      return (IVariable[])variables.ToArray(typeof(IVariable));
    }
  }
}
