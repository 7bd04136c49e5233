/*
 * Edits which occurrence of a variable is the editable one, shown as a combo box in the grid. The
 * choices depend on how many times the field's name occurs, as reported by the shared
 * VariablesManager. StartEdit rebuilds the list each time editing begins, and GetValue and
 * SetValue convert between those strings and the field's InitialRange index, where -1 means none.
 * Setting a value also refreshes the highlighted variables and raises the cell's value-changed
 * event.
 */
using System;
using System.Drawing.Design;
using System.Windows.Forms;
using SourceGrid2;
using SourceGrid2.Cells;
using SourceGrid2.Cells.Virtual;
using SourceGrid2.DataModels;

namespace MelbeTra.LiveTemplates
{
	/// <summary>
	/// Cell virtual for displaying and editing the editable occurrence of a variable.
	/// </summary>
	public class FieldEditableIndexCellVirtual : CellVirtual
	{
		private VariablesManager myVariablesManager;

		public FieldEditableIndexCellVirtual(VariablesManager variablesManager)	
		{
			myVariablesManager = variablesManager;

			// Placeholder editor with an empty list. StartEdit replaces it with the real choices
			// before every edit.
			DataModel = new EditorComboBox(typeof(string), new String[0], true);
			VisualModel = (SourceGrid2.VisualModels.IVisualModel)SourceGrid2.VisualModels.Common.Default.Clone(false);
			EnableEdit = true;
		}

		public override void StartEdit(SourceGrid2.Position p_Position, Object p_NewStartEditValue)
		{
			// Grid row N holds Fields[N - 1].
			int fieldPosition = p_Position.Row - 1;
			int occurencesAmount = myVariablesManager.GetOccurencesAmount(myVariablesManager.Fields[fieldPosition].Name);
			string[] values = new string[occurencesAmount + 1];

			// Several occurrences give "<None>" plus one "#k" entry for each. For example, 3
			// occurrences give "<None>", "#1", "#2", "#3". Otherwise the choice is just "No" or
			// "Yes".
			if (occurencesAmount > 1)
			{
				values[0] = "<None>";
				for (int i = 1; i <= occurencesAmount; i++)
					values[i] = "#" + i;
			}
			else
			{
				values[0] = "No";
				values[1] = "Yes";
			}

			DataModel = new EditorComboBox(typeof(string), values, true);

			base.StartEdit(p_Position, p_NewStartEditValue); 
		}

		public override object GetValue(SourceGrid2.Position p_Position)
		{
			int fieldPosition = p_Position.Row - 1;
			int occurencesAmount = myVariablesManager.GetOccurencesAmount(myVariablesManager.Fields[fieldPosition].Name);
			int initialRange = myVariablesManager.Fields[fieldPosition].InitialRange;

			// Reverses SetValue. InitialRange 1 with several occurrences displays "#2", and any
			// non-negative range with a single occurrence displays "Yes".
			if (occurencesAmount > 1)
			{
				if (initialRange >= 0)
					return "#" + (initialRange + 1);
				else
					return "<None>";
			}
			else
			{
				if (initialRange >= 0)
					return "Yes"; 
				else
					return "No"; 
			}
		}

		public override void SetValue(SourceGrid2.Position p_Position, Object p_Value)
		{
			int fieldPosition = p_Position.Row - 1;
			string val = (string)p_Value;
			int initialRange;

			int occurencesAmount = myVariablesManager.GetOccurencesAmount(myVariablesManager.Fields[fieldPosition].Name);
			if (occurencesAmount > 1)
			{
				// Strips the leading '#' and converts the number to a zero-based index. For
				// example, "#3" becomes InitialRange 2, and "<None>" becomes -1.
				if (val == "<None>")
					initialRange = -1;
				else
					initialRange = int.Parse(val.Substring(1)) - 1;
			}
			else
			{
				// With a single occurrence, "Yes" selects occurrence 0, and anything else means
				// none.
				if (val == "Yes")
					initialRange = 0;
				else
					initialRange = -1;
			}

			myVariablesManager.Fields[fieldPosition].InitialRange = initialRange;

			// Highlighting is refreshed before the grid is notified, so listeners see the updated
			// state.
			myVariablesManager.UpdateHighlightedVariables();

			OnValueChanged(new SourceGrid2.PositionEventArgs(p_Position, this));
		}
	}
}
