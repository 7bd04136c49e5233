/*
 * Live-template macro that yields a fixed string. Its single string parameter is a
 * ConstantMacroParameter, whose text does not depend on the expression context.
 * EvaluateQuickResult returns that text, and EvaluateLookupItems wraps the same result as the only
 * lookup item.
 */
using System;

using JetBrains.MelbeTra.CodeInsight.Editor.Actions.CodeCompletion;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.Lookup;

namespace JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.LiveTemplates
{
  /// <summary>
  /// Represents parameter of a constant macro.
  /// </summary>
  public class ConstantMacroParameter : IMacroParameter, ICloneable
  {
    public string Value
    {
      get
      {
        return myValue;
      }
    }

    private string myValue = "";

    public ConstantMacroParameter(string value)
    {
      myValue = value;
    }

    public string GetText(IExpressionContext context)
    {
      // The context is ignored; the same text is returned wherever the template expands.
      return myValue;
    }
    
    public object Clone()
    {
      // Strings are immutable, so sharing the text with the clone is enough.
      return new ConstantMacroParameter(myValue);
    }
  }


  /// <summary>
  /// Represents a macro which returns string constant.
  /// </summary>
  public class ConstantMacro : IMacro
  {
    public ConstantMacro()
    {
    }

    public string Name
    {
      get
      {
        return "constant";
      }
    }

    public string Description
    {
      get
      {
        return "{#0:Constant value}";
      }
    }

    public string LongDescription
    {
      get
      {
        return Resources.ResourcesMessages.GetConstantMacroDescription();
      }
    }

    public MacroParameterDescription[] ParameterDescriptions
    {
      get
      {
        // Exactly one String parameter is declared, matching the assertion in EvaluateQuickResult.
        MacroParameterDescription[] parameterDescriptions = new MacroParameterDescription[1];
        parameterDescriptions[0] = new MacroParameterDescription(ParameterType.String);
        return parameterDescriptions;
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
      // Only the first parameter is read; its text is the macro's value.
      Logger.Assert(parameters.Length == 1);
      return parameters[0].GetText(context);
    }

    public ILookupItem[] EvaluateLookupItems(IMacroParameter[] parameters, IExpressionContext context)
    {
      ILookupItem[] lookupItems = new ILookupItem[1];
      // The lookup offers exactly one item: the quick result.
      lookupItems[0] = new TextLookupItem(EvaluateQuickResult(parameters, context));

      return lookupItems;
    }
  }
}
