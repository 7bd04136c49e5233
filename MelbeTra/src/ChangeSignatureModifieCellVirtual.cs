using SourceGrid2;
using SourceGrid2.VisualModels;
using SourceGrid2.DataModels;

using SourceGrid2.Cells.Virtual;
using SourceLibrary.ComponentModel.Validator;

using JetBrains.MelbeTra.Services.Refactoring.ChangeSignature;

namespace MelbeTra
{
    public class ChangeSignatureModifieCellVirtual : CellVirtual
    {
	public ChangeSignatureModifieCellVirtual(ChangeSignatureModel changeSignatureModel)
	{
	    this.myChangeSignatureModel = changeSignatureModel;
	    // Field initializers run before this constructor body, so the ordinary combo box already
	    // exists here.
	    base.DataModel = myOrdinaryDataModel;
	    
	    base.VisualModel = (IVisualModel)((VisualModelBase)Common.Default).Clone(false);
	    EnableEdit = true;
	}
	    
	private IDataModel myOrdinaryDataModel = new EditorComboBox(typeof(string), new string[] { "<none>", "out", "ref" }, true);
	private IDataModel myLastRowDataModel = new EditorComboBox(typeof(string), new string[] { "<none>", "out", "ref", "params" }, true);
	
	public override void StartEdit(Position p_Position, object p_NewStartEditValue)
	{
	    // Rows start at 1, so with three parameters the last one sits on row 3, which equals
	    // Length, and gets the list with "params".
	    if (p_Position.Row == myChangeSignatureModel.ChangeSignatureParameters.Length)
	    {
		// this is the last row -- so 'params' is allowed
		base.DataModel = myLastRowDataModel;
	    }
	    else
	    {
		base.DataModel = myOrdinaryDataModel;
	    }
	    // The data model is chosen before the base call so the editor it opens uses the right
	    // list.
	    base.StartEdit(p_Position, p_NewStartEditValue);
	}
	
	public override object GetValue(Position p_Position)
	{
	    int paramIndex = p_Position.Row - 1;
	    // Same mapping as in the other cells: row n reads parameter n - 1.
	    return myChangeSignatureModel.ChangeSignatureParameters[paramIndex].ParameterModifierString;
	}
	public override void SetValue(Position p_Position, object p_Value)
	{
	    int paramIndex = p_Position.Row - 1;
	    myChangeSignatureModel.ChangeSignatureParameters[paramIndex].ParameterModifierString = (string)p_Value;
	}
	
	private ChangeSignatureModel myChangeSignatureModel;
    }
}
