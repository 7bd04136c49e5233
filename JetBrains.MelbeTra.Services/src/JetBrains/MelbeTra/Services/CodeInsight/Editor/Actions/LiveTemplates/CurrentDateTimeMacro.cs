/*
 * Live-template macro that yields the current local time as text, using the format string given as
 * its single string parameter, or the long time pattern when that string is empty. The quick
 * result and the one-entry lookup list both come from the same private Evaluate, so they always
 * produce the same kind of text.
 */
using System;
using JetBrains.MelbeTra.CodeInsight.Editor.Actions.CodeCompletion;
using JetBrains.MelbeTra.Resources;
using Logger=JetBrains.MelbeTra.Util.Logger;

namespace JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.LiveTemplates
{
  public class CurrentDateTimeMacro : IMacro
  {
    public CurrentDateTimeMacro()
    {
    }


    public string Name
    {
      get { return "getCurrentTime"; }
    }

    public string Description
    {
      get { return "Current time in specified {#0:format}"; }
    }

    public string LongDescription
    {
      get { return ResourcesMessages.GetCurrentDateMacroDescription(); }
    }

    public MacroParameterDescription[] ParameterDescriptions
    {
      get
      {
        // One string parameter, which Evaluate reads back as the format string.
        return new MacroParameterDescription[]
          {
            new MacroParameterDescription(ParameterType.String)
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
      return Evaluate(parameters, context);
    }

    public JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.Lookup.ILookupItem[] EvaluateLookupItems(IMacroParameter[] parameters, IExpressionContext context)
    {
      return new JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.Lookup.ILookupItem[]
        {
          new TextLookupItem(Evaluate(parameters, context))
        };
    }

    /// <summary>
    /// An empty format falls back to the culture's long time pattern, while a format such as
    /// "HH:mm" gives hours and minutes; an invalid format makes DateTime.ToString throw
    /// FormatException.
    /// </summary>
    string Evaluate(IMacroParameter[] parameters, IExpressionContext context)
    {
      // Asserts the one-parameter shape declared by ParameterDescriptions, since the index below
      // relies on it.
      Logger.Assert(parameters.Length == 1);
      string formatString = parameters[0].GetText(context);
      if(formatString.Length > 0)
      {
        return DateTime.Now.ToString(formatString);
      }
      return DateTime.Now.ToLongTimeString();
    }
  }

}
