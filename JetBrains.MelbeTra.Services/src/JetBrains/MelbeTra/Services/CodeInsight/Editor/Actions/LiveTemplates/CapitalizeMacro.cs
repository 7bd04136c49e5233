/*
 * A live-template macro that takes one variable reference and returns that parameter's text with
 * its first character upper-cased. It produces only a quick result and never a lookup list, and it
 * only has an input when exactly one parameter is passed.
 */
using JetBrains.MelbeTra.CodeInsight.Editor.Actions.CodeCompletion;
using JetBrains.MelbeTra.Resources;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.Lookup;

namespace JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.LiveTemplates
{
  /// <summary>
  /// Represents a macro which returns a string value with the capital first letter.
  /// </summary>
  public class CapitalizeMacro : IMacro
  {
    public CapitalizeMacro()
    {
    }

    public string Name
    {
      get
      {
        return "capitalize";
      }
    }

    public string Description
    {
      get
      {
        return "Value of {#0:another variable} with the first character in upper case";
      }
    }

    public string LongDescription
    {
      get
      {
        return Resources.ResourcesMessages.GetCapitalizeMacroDescription();
      }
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
        // One VariableReference slot, matching the single parameter that EvaluateQuickResult
        // requires.
        MacroParameterDescription[] parameterDescriptions = new MacroParameterDescription[1];
        parameterDescriptions[0] = new MacroParameterDescription(ParameterType.VariableReference);
        return parameterDescriptions;
      }
    }

    /// <summary>
    /// Returns null unless exactly one parameter is given.
    /// </summary>
    public string EvaluateQuickResult(IMacroParameter[] parameters, IExpressionContext context)
    {
      if (parameters.Length != 1)
      {
        return null;
      }

      // The parameter's text is taken in the current context and then passed through Execute.
      return Execute(parameters[0].GetText(context));
    }

    public ILookupItem[] EvaluateLookupItems(IMacroParameter[] parameters, IExpressionContext context)
    {
      // Null means no lookup list, so the value comes only from EvaluateQuickResult.
      return null;
    }

    private string Execute(string text)
    {
      // Empty text is returned unchanged.
      if (text.Length > 0)
      {
        // Only non-empty text reaches StringUtil.Capitalize. For example, "count" becomes "Count".
        text = StringUtil.Capitalize(text);
      }
      return text;
    }
  }
}
