/*
 * Read-only grid cell that shows a template variable's name, taken from the shared
 * VariablesManager for the row's field.
 */
using System;
using SourceGrid2;
using SourceGrid2.Cells;
using SourceGrid2.Cells.Virtual;

namespace MelbeTra.LiveTemplates
{
	/// <summary>
	/// Cell virtual for displaying the name of a variable.
	/// </summary>
	public class FieldNameCellVirtual : CellVirtual
	{
		private VariablesManager myVariablesManager;

		public FieldNameCellVirtual(VariablesManager variablesManager)	
		{
			myVariablesManager = variablesManager;
			EnableEdit = false;
		}

		public override Object GetValue(SourceGrid2.Position p_Position)
		{
			int fieldPosition = p_Position.Row - 1;
			// Grid row N holds Fields[N - 1]. SetValue below ignores edits, in keeping with
			// EnableEdit being false.
			return myVariablesManager.Fields[fieldPosition].Name;
		}

		public override void SetValue(SourceGrid2.Position p_Position, Object p_Value)
		{
		}
	}
}
