/*
 * A macro parameter that points to another variable of the same snippet by name. Its text is that
 * variable's current result in the running snippet, and cloning copies only the name.
 */
using System;

namespace JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.LiveTemplates
{
	public class VariableMacroParameter : IMacroParameter, ICloneable
	{
    private string myVariableName;

		public string VariableName
		{
		  get
		  {
        return myVariableName;
		  }
		}

		public VariableMacroParameter(string variableName)
		{
      myVariableName = variableName;
		}

		#region IMacroParameter Members

		public string GetText(IExpressionContext context)
		{
      return (context.TemplateResult.GetVariableResult(myVariableName));
		}

		#endregion

		#region ICloneable Members

		public object Clone()
		{
			return new VariableMacroParameter(myVariableName);
		}

		#endregion
	}
}
