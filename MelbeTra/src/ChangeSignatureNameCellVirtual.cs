/*
 * Grid cell that shows and edits each change-signature parameter's name, reading from and writing
 * to the model by row. Unlike the default-value cell, its text editor allows null, and it also
 * attaches the shared default behavior model.
 */
using SourceGrid2;
using SourceGrid2.VisualModels;
using SourceGrid2.BehaviorModels;
using SourceGrid2.DataModels;

using SourceGrid2.Cells.Virtual;
using SourceLibrary.ComponentModel.Validator;

using JetBrains.MelbeTra.Services.Refactoring.ChangeSignature;

namespace MelbeTra
{
    public class ChangeSignatureNameCellVirtual : CellVirtual
    {
	public ChangeSignatureNameCellVirtual(ChangeSignatureModel changeSignatureModel)
	{
	    this.myChangeSignatureModel = changeSignatureModel;
	    
	    // Override the standard model
	    EditorTextBox editTextBox = new EditorTextBox(typeof(string));
	    ((ValidatorBase)editTextBox).AllowNull = true;
	    ((ValidatorBase)editTextBox).NullString = null;
	    // The editor is attached before Validating is hooked, because the subscription goes to the
	    // current DataModel.
	    base.DataModel = editTextBox;
	    
	    base.VisualModel = (IVisualModel)((VisualModelBase)SourceGrid2.VisualModels.Common.Default).Clone(false);
	    EnableEdit = true;
	    
	    // Adds the shared default behavior instance; the same object is given to every name cell.
	    Behaviors.Add(SourceGrid2.BehaviorModels.Common.Default);
		
	    // Subscribe to the Validating event of the current model
	    // this allows to perform validation operations or/and setting AskToCommitEdit to false to cancel the edit.
	    base.DataModel.Validating += new ValidatingCellEventHandler(Validate);
	}
	
	private void Validate(object sender, ValidatingCellEventArgs e)
	{
	}
	
	public override object GetValue(Position p_Position)
	{
	    // Row 1 is parameter 0, so the first grid row is not a parameter.
	    int paramIndex = p_Position.Row - 1;
	    return myChangeSignatureModel.ChangeSignatureParameters[paramIndex].ParameterName;
	}
	public override void SetValue(Position p_Position, object p_Value)
	{
	    int paramIndex = p_Position.Row - 1;
	    myChangeSignatureModel.ChangeSignatureParameters[paramIndex].ParameterName = (string)p_Value;
	}
	
	private ChangeSignatureModel myChangeSignatureModel;
    }
}
