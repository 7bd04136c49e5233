/*
 * Macro that guesses the value type of the dictionary held by the variable named in its single
 * parameter and offers each guess as a type lookup item, or a lone "object" item when nothing is
 * guessed. GuessTypes commits documents, resolves the name to a variable and asks TypeOracle for a
 * collection-type suggestion. Only a dictionary-shaped result supplies value types.
 */
using JetBrains.MelbeTra.CodeInsight.Editor.Actions.CodeCompletion;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.Lookup;
using JetBrains.MelbeTra.Resources;

namespace JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.LiveTemplates
{
  public class GuessValueTypeMacro : IMacro
  {
    public GuessValueTypeMacro()
    {
    }


    public string Name
    {
      get { return "guessValueType"; }
    }

    public string Description
    {
      get { return "Guess value type of dictionary represented by {#0:variable}"; }
    }

    public string LongDescription
    {
      get { return ResourcesMessages.GetGuessValueTypeMacroDescription(); }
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

    public string PlaceholderValue
    {
      get
      {
        return "a";
      }
    }

    public string EvaluateQuickResult(IMacroParameter[] parameters, IExpressionContext context)
    {
      // Always null; value types are offered only through the lookup list.
      return null;
    }

    public JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.Lookup.ILookupItem[] EvaluateLookupItems(IMacroParameter[] parameters, IExpressionContext context)
    {
      IType[] types = GuessTypes(parameters, context);
      // No types are filtered here: each returned type becomes one item, in the same order.
      if(types != null && types.Length > 0)
      {
        JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.Lookup.ILookupItem[] items = new JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.Lookup.ILookupItem[types.Length];
        for (int i = 0; i < types.Length; i++)
          items[i] = new TypeLookupItem(types[i]);
        return items;
      }
      return new JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.Lookup.ILookupItem[]
        {
          new TextLookupItem("object"),
        };
    }

    /// <summary>
    /// Returns null for a wrong parameter count, a null name, a name that is not a variable, or a
    /// suggestion that is not a dictionary result.
    /// </summary>
    IType[] GuessTypes(IMacroParameter[] parameters, IExpressionContext context)
    {
      if (parameters.Length != 1)
        return null;
      string varName = parameters[0].GetText(context);
      if (varName == null)
        return null;

      IDocument doc = context.Editor.Document;
      // Commit first so that variable resolution and type inference see the current editor text.
      PsiManager.GetInstance(doc.ProjectItem.GetSolution()).CommitAllDocuments();

      IDeclaredElement declaredElement = MacroUtil.ResultToDeclaredElement(varName, context);
      IVariable variable = declaredElement as IVariable;
      if (variable != null)
      {
        IType type = variable.Type;
        ITypeOracleResult result = TypeOracle.SuggestCollectionType(variable, 1000);
        IDictionatyTypeOracleResult dictResult = result as IDictionatyTypeOracleResult;
        // Only a dictionary-shaped suggestion carries value types; any other collection result
        // ends in null and the "object" fallback.
        if(dictResult != null)
          return ((IDictionatyTypeOracleResult) result).ValueTypes;
      }
      return null;
    }
  }

}
