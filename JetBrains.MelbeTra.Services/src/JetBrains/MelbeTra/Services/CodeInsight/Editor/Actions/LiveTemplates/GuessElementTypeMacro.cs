/*
 * Macro that guesses the element type of the collection held by the variable named in its single
 * parameter and offers the guesses as type lookup items. GuessTypes commits documents and resolves
 * the name to a variable. An array gives its element type directly; any other type goes to
 * TypeOracle for iterator-type suggestions, which are reduced to their common parents.
 * EvaluateLookupItems drops unknown and null types and falls back to a single "object" item when
 * nothing remains.
 */
using System.Collections;
using JetBrains.MelbeTra.CodeInsight.Editor.Actions.CodeCompletion;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.Lookup;
using JetBrains.MelbeTra.Resources;

namespace JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.LiveTemplates
{
  public class GuessElementTypeMacro : IMacro
  {
    public GuessElementTypeMacro()
    {
    }

    public string Name
    {
      get { return "guessElementType"; }
    }

    public string Description
    {
      get { return "Guess element type of collection represented by {#0:variable}"; }
    }

    public string LongDescription
    {
      get { return ResourcesMessages.GetGuessElementTypeMacroDescription(); }
    }

    public string PlaceholderValue
    {
      get
      {
        return "a";
      }
    }

    public MacroParameterDescription[] ParameterDescriptions
    {
      get
      {
        return new MacroParameterDescription[]
          {
            new MacroParameterDescription(ParameterType.VariableReference)
          };
      }
    }

    public string EvaluateQuickResult(IMacroParameter[] parameters, IExpressionContext context)
    {
      // Always null; types are offered only through the lookup list.
      return null;
    }

    public JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.Lookup.ILookupItem[] EvaluateLookupItems(IMacroParameter[] parameters, IExpressionContext context)
    {
      IType[] types = GuessTypes(parameters, context);
      if(types != null)
      {
        ArrayList items = new ArrayList();
        for (int i = 0; i < types.Length; i++)
        {
          // Unknown and null types are skipped, so a guess made up only of those falls through to
          // the "object" item.
          if(types[i] is Psi.Impl.UnknownType || types[i] is Psi.Impl.NullType)
            continue;

          items.Add(new TypeLookupItem(types[i]));
        }
        if(items.Count > 0)
          return (JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.Lookup.ILookupItem[]) items.ToArray(typeof(JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.Lookup.ILookupItem));
      }
      return new JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.Lookup.ILookupItem[]
        {
          new TextLookupItem("object"),
        };
    }

    /// <summary>
    /// Returns null for a wrong parameter count, a null variable name, or a name that does not
    /// resolve to a variable.
    /// </summary>
    IType[] GuessTypes(IMacroParameter[] parameters, IExpressionContext context)
    {
      if (parameters.Length != 1)
        return null;
      string varName = parameters[0].GetText(context);
      if (varName == null)
        return null;

      IDocument doc = context.Editor.Document;
      // Commit before resolving so that the variable and its uses reflect the current editor text.
      PsiManager.GetInstance(doc.ProjectItem.GetSolution()).CommitAllDocuments();

      IDeclaredElement declaredElement = MacroUtil.ResultToDeclaredElement(varName, context);
      IVariable variable = declaredElement as IVariable;
      if (variable != null)
      {
        IType type = variable.Type;
        // For example, a variable of type int[] yields just int without consulting TypeOracle.
        if (type is IArrayType)
          return new IType[] {((IArrayType) type).ElementType};
        return JetBrains.MelbeTra.Psi.TypeOracle.CommonParents(TypeOracle.SuggestIteratorTypeForCollection(variable, 1000));
      }
      return null;
    }
  }

}
