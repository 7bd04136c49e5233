/*
 * Grid cell that shows and edits the default value of each change-signature parameter, reading
 * from and writing to the model on every call rather than holding the value itself. Its text
 * editor is set not to accept null.
 */
using SourceGrid2;
using SourceGrid2.VisualModels;
using SourceGrid2.DataModels;

using SourceGrid2.Cells.Virtual;
using SourceLibrary.ComponentModel.Validator;

using JetBrains.MelbeTra.Services.Refactoring.ChangeSignature;

namespace MelbeTra
{
    public class ChangeSignatureDefaultValueCellVirtual : CellVirtual
    {
	public ChangeSignatureDefaultValueCellVirtual(ChangeSignatureModel changeSignatureModel)
	{
	    this.myChangeSignatureModel = changeSignatureModel;
	    
	    // Override the standard model
	    EditorTextBox editTextBox = new EditorTextBox(typeof(string));
	    ((ValidatorBase)editTextBox).AllowNull = false;
	    ((ValidatorBase)editTextBox).NullString = null;
	    // The editor is attached before the Validating subscription below, which binds to
	    // whichever DataModel is current.
	    base.DataModel = editTextBox;
	    
	    // A copy of the shared default visual model, so per-cell settings do not change
	    // Common.Default for other cells.
	    base.VisualModel = (IVisualModel)((VisualModelBase)Common.Default).Clone(false);
	    EnableEdit = true;
		
	    // Subscribe to the Validating event of the current model
	    // this allows to perform validation operations or/and setting AskToCommitEdit to false to cancel the edit.
	    base.DataModel.Validating += new ValidatingCellEventHandler(Validate);
	}
	
        private void Validate(object sender, ValidatingCellEventArgs e)
        {
	}
	
	public override object GetValue(Position p_Position)
	{
	    // Row 0 is not a parameter; row 1 maps to parameter 0, row 3 to parameter 2.
	    int paramIndex = p_Position.Row - 1;
	    return myChangeSignatureModel.ChangeSignatureParameters[paramIndex].DefaultValue;
	}
	public override void SetValue(Position p_Position, object p_Value)
	{
	    int paramIndex = p_Position.Row - 1;
	    myChangeSignatureModel.ChangeSignatureParameters[paramIndex].DefaultValue = (string)p_Value;
	}
	
	private ChangeSignatureModel myChangeSignatureModel;
    }
}
