/*
 * Macro that repeats the value of another template variable with its first character in lower
 * case. It produces only a quick result and offers no lookup list.
 */
using JetBrains.MelbeTra.CodeInsight.Editor.Actions.CodeCompletion;
using JetBrains.MelbeTra.Resources;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.LiveTemplates
{
  public class DecapitalizeMacro : IMacro
  {
    public DecapitalizeMacro()
    {
    }



    public string Name
    {
      get { return "decapitalize"; }
    }

    public string Description
    {
      get { return "Value of {#0:another variable} with the first character in lower case"; }
    }

    public string LongDescription
    {
      get { return ResourcesMessages.GetDecapitalizeMacroDescription(); }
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

    /// <summary>
    /// Returns null unless exactly one parameter is passed; otherwise the referenced variable's
    /// current text goes through Execute.
    /// </summary>
    public string EvaluateQuickResult(IMacroParameter[] parameters, IExpressionContext context)
    {
      if(parameters.Length != 1)
        return null;
      return Execute(parameters[0].GetText(context));
    }

    public JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.Lookup.ILookupItem[] EvaluateLookupItems(IMacroParameter[] parameters, IExpressionContext context)
    {
      // Always null, so no lookup list is offered for this macro.
      return null;
    }

    /// <summary>
    /// Empty text is returned unchanged without calling StringUtil.Decapitalize; null text would
    /// throw on the Length check.
    /// </summary>
    string Execute(string text)
    {
      if(text.Length > 0)
        text = StringUtil.Decapitalize(text);
      return text;
    }
  }

}
