/*
 * Lets the user replace one parameter of a macro call through a modal dialog chosen by the
 * parameter's declared type. String and Type parameters open a text entry form, prefilled when the
 * current value is a ConstantMacroParameter, and produce a new constant. Variable parameters open
 * a chooser over the shared VariablesManager and produce a new VariableMacroParameter. The result
 * is always written back with SetParameterValue.
 */
using System;
using System.Windows.Forms;
using JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.LiveTemplates;
using JetBrains.MelbeTra.UI;

namespace MelbeTra.LiveTemplates
{
	/// <summary>
	/// Sets value for a macro parameter.
	/// </summary>
	public sealed class ParameterValueSetManager
	{
		/// <summary>
		/// Private constructor; the class is used only through its static method.
		/// </summary>
		private ParameterValueSetManager()
		{
		}
		
		/// <summary>
		/// The parameter index picks both the current value in Parameters and its description in
		/// the macro's ParameterDescriptions, so the two lists are expected to line up.
		/// </summary>
		public static void SetValueForParameter(VariablesManager variablesManager, MacroCallExpression macroCallExpression, int parameter)
		{
			IMacroParameter macroParameter = macroCallExpression.Parameters[parameter];
			MacroParameterDescription macroParameterDescription = macroCallExpression.Macro.ParameterDescriptions[parameter];

			// Null when the current value is not a constant, for example an unset null slot or a
			// variable reference. In that case the string and type forms open empty.
			ConstantMacroParameter constantMacroParameter = macroParameter as ConstantMacroParameter;
			switch (macroParameterDescription.ParameterType)
			{
				case ParameterType.String:
					StringValueEntryForm stringValueForm = new StringValueEntryForm();
					if (constantMacroParameter != null)
						stringValueForm.StringValue = constantMacroParameter.Value;
					if (stringValueForm.ShowDialog(UIManager.Instance.GetMainWindow()) == DialogResult.OK)
						macroParameter = new ConstantMacroParameter(stringValueForm.StringValue);
					break;
				case ParameterType.Type:
					TypeEntryForm typeValueForm = new TypeEntryForm();
					if (constantMacroParameter != null)
						typeValueForm.TypeName = constantMacroParameter.Value;
					if (typeValueForm.ShowDialog(UIManager.Instance.GetMainWindow()) == DialogResult.OK)
						macroParameter = new ConstantMacroParameter(typeValueForm.TypeName);
					break;
				case ParameterType.Variable:
					VariableChooseForm variableChooseForm = new VariableChooseForm(variablesManager);
					VariableMacroParameter variableMacroParameter = macroParameter as VariableMacroParameter;
					if (variableMacroParameter != null)
						variableChooseForm.VariableName = variableMacroParameter.VariableName;
					if (variableChooseForm.ShowDialog(UIManager.Instance.GetMainWindow()) == DialogResult.OK)
						macroParameter = new VariableMacroParameter(variableChooseForm.VariableName);
					break;
			}

			// Runs even on Cancel or for any other ParameterType. In those cases macroParameter
			// still holds the original object, so the call is rewritten with its old value.
			macroCallExpression.SetParameterValue(parameter, macroParameter);
		}
	}
}
