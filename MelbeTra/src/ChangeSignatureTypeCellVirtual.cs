using SourceGrid2;
using SourceGrid2.VisualModels;
using SourceGrid2.DataModels;

using SourceGrid2.Cells.Virtual;
using SourceLibrary.ComponentModel.Validator;

using JetBrains.MelbeTra.Services.Refactoring.ChangeSignature;

namespace MelbeTra
{
    /// <summary>
    /// Grid cell for a parameter's type name; row n maps to parameter n-1.
    /// </summary>
    public class ChangeSignatureTypeCellVirtual : CellVirtual
    {
	public ChangeSignatureTypeCellVirtual(ChangeSignatureModel changeSignatureModel)
	{
	    this.myChangeSignatureModel = changeSignatureModel;
	    // Override the standard model
	    base.DataModel = new EditorTextBox(typeof(string));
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
	    // Subtracts the header row to get the parameter index.
	    int paramIndex = p_Position.Row - 1;
	    return myChangeSignatureModel.ChangeSignatureParameters[paramIndex].TypeName;
	}
	public override void SetValue(Position p_Position, object p_Value)
	{
	    int paramIndex = p_Position.Row - 1;
	    myChangeSignatureModel.ChangeSignatureParameters[paramIndex].TypeName = (string)p_Value;
	}
	
	private ChangeSignatureModel myChangeSignatureModel;
    }
}
