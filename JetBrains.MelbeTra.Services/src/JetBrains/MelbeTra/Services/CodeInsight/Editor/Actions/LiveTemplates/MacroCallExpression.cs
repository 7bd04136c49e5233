/*
 * Represents a call of one IMacro with an ordered list of parameters as a template expression.
 * Evaluation and lookup pass a fresh array copy of the parameters to the macro, and Serialize
 * writes the call back in the name(args) text form that MacroParser reads.
 */
using System;
using System.Collections;
using JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.Lookup;

namespace JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.LiveTemplates
{
  public class MacroCallExpression : ITemplateExpression, ICloneable
  {
    private IMacro myMacro;
    /// <summary>
    /// Holds IMacroParameter entries, possibly null after Clone; Parameters copies it into a new
    /// array on every read.
    /// </summary>
    private ArrayList myParameters = new ArrayList();

    public IMacro Macro
    {
      get
      {
        return myMacro;
      }
    }

    public IMacroParameter[] Parameters
    {
      get
      {
        return (IMacroParameter[])(myParameters.ToArray(typeof(IMacroParameter)));
      }
    }

    public MacroCallExpression(IMacro macro)
    {
      myMacro = macro;
    }

    public void AddParameter(IMacroParameter parameter)
    {
      myParameters.Add(parameter);
    }

    /// <summary>
    /// Replaces an existing entry; the index must be below the number of parameters added, or
    /// ArrayList throws.
    /// </summary>
    public void SetParameterValue(int parameter, IMacroParameter val)
    {
      myParameters[parameter] = val;
    }

    public string EvaluateQuickResult(IExpressionContext context)
    {
      return myMacro.EvaluateQuickResult(Parameters, context);
    }

    public LookupItems GetLookupItems(IExpressionContext context)
    {
      return new LookupItems(myMacro.EvaluateLookupItems(Parameters, context), null);
    }

    /// <summary>
    /// Quotes constants, writes variables by name and separates them with ", ", so a macro m with
    /// constant x and variable v gives m("x", v). A parameter of any other type adds nothing but
    /// its separator.
    /// </summary>
    public string Serialize()
    {
      string result = myMacro.Name + "(";
      foreach (IMacroParameter parameter in myParameters)
      {
        bool isLast = (parameter == myParameters[myParameters.Count - 1]);
        ConstantMacroParameter constantMacroParameter = parameter as ConstantMacroParameter;
        if (constantMacroParameter != null)
        {
          result += "\"" + constantMacroParameter.Value + "\"";
        }
        VariableMacroParameter variableMacroParameter = parameter as VariableMacroParameter;
        if (variableMacroParameter != null)
        {
          result += variableMacroParameter.VariableName;
        }
        if (!isLast)
        {
          result += ", ";
        }
      }
      result += ")";
      return result;
    }

    /// <summary>
    /// Shares the same macro but clones each parameter, keeping null entries as null.
    /// </summary>
    public object Clone()
    {
      MacroCallExpression newMacroCallExpression = new MacroCallExpression(myMacro);
      foreach (IMacroParameter parameter in myParameters)
        newMacroCallExpression.AddParameter(parameter == null ? null : (IMacroParameter)parameter.Clone());
      return newMacroCallExpression;
    }
  }
}
