using System;
using System.Drawing;
using System.Windows.Forms;
using SourceGrid2;
using SourceGrid2.Cells;

namespace MelbeTra
{
	/// <summary>
	/// The type names the user wrote that name no known type, each with a choice of the types it
	/// may stand for; the choices are kept in the TypeSuggestions.
	/// </summary>
	public class TypeSuggestionForm : Form
	{
		private GridVirtual myGrid = new GridVirtual();
		private VirtualColumnHeader myHeader = new VirtualColumnHeader(new string[] {"Name", "Type"});
		private TypeSuggestionTypeNameCellVirtual myNameCell;
		private TypeSuggestionTypeCellVirtual myTypeCell;
		private Button myOKButton = new Button();
		private Button myCancelButton = new Button();

		public TypeSuggestionForm(TypeSuggestions typeSuggestions)
		{
			myNameCell = new TypeSuggestionTypeNameCellVirtual(typeSuggestions);
			myTypeCell = new TypeSuggestionTypeCellVirtual(typeSuggestions);

			myGrid.Location = new Point(8, 8);
			myGrid.Size = new Size(400, 200);
			myGrid.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			myGrid.BackColor = SystemColors.Window;
			myGrid.FixedRows = 1;
			myGrid.Selection.SelectionMode = GridSelectionMode.Cell;
			myGrid.GettingCell += new PositionEventHandler(GettingCell);
			myGrid.Redim(typeSuggestions.Types.Length + 1, 2);
			myGrid.Columns[0].Width = 160;
			myGrid.AutoStretchColumnsToFitWidth = true;

			myOKButton.Text = "OK";
			myOKButton.DialogResult = DialogResult.OK;
			myOKButton.Location = new Point(252, 216);
			myOKButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			myCancelButton.Text = "Cancel";
			myCancelButton.DialogResult = DialogResult.Cancel;
			myCancelButton.Location = new Point(334, 216);
			myCancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;

			ClientSize = new Size(416, 248);
			Controls.AddRange(new Control[] {myGrid, myOKButton, myCancelButton});
			CancelButton = myCancelButton;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = "Unknown Types";
		}

		/// <summary>
		/// Row 0 is the header; then each unknown name with its type choice.
		/// </summary>
		private void GettingCell(object sender, PositionEventArgs e)
		{
			if (e.Position.Row == 0)
				e.Cell = myHeader;
			else if (e.Position.Column == 0)
				e.Cell = myNameCell;
			else
				e.Cell = myTypeCell;
		}
	}
}
