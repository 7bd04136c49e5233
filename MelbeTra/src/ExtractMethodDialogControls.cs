/*
 * Virtual grid cells that show and edit the parameters of an extract-method model through the
 * ExtractMethodParameters wrapper. Each cell maps grid row r to Parameters[r - 1], so row 0 is
 * left to VirtualColumnHeader, which returns header text by column. Parameters is rebuilt from the
 * model on every read, so cells always show the model's current order and transfer types. The
 * include checkbox writes Included, the name cell validates an identifier before writing Name, and
 * the read-only display cell shows modifier, type and name. ChooseReturnValue changes transfer
 * types, which changes which parameters get rows.
 */
using System;
using System.Collections;
using SourceGrid2;
using SourceGrid2.VisualModels;
using SourceGrid2.DataModels;
using SourceGrid2.Cells.Virtual;
using SourceGrid2.Cells;
using SourceGrid2.BehaviorModels;
using JetBrains.MelbeTra.Services.Refactoring.ExtractMethod;
using Psi = JetBrains.MelbeTra.Psi;

namespace MelbeTra
{
  public class ExtractMethodParameterIncludedCellVirtual : CellVirtual, ICellCheckBox
  {
    private ExtractMethodParameters myExtractMethodParameters;

    public ExtractMethodParameterIncludedCellVirtual(ExtractMethodParameters extractMethodParameters)
    {
      this.myExtractMethodParameters = extractMethodParameters;
      // The visual model is a clone of the shared checkbox default, so this cell has its own
      // instance.
      this.VisualModel = (IVisualModel) SourceGrid2.VisualModels.CheckBox.Default.Clone(false);
      this.EnableEdit = true;
      Behaviors.Add(SourceGrid2.BehaviorModels.CheckBox.Default);
    }

    public override object GetValue(Position p_Position)
    {
      return GetValueInternal(p_Position);
    }

    private bool GetValueInternal(Position position)
    {
      // Row 0 is the header, so row 1 reads Parameters[0].
      int index = position.Row - 1;
      IExtractMethodParameter param = myExtractMethodParameters.Parameters[index];
      return param.Included;
    }

    private void SetValueInternal(Position position, bool val)
    {
      int index = position.Row - 1;
      IExtractMethodParameter param = myExtractMethodParameters.Parameters[index];
      param.Included = val;
      // The grid is notified through OnValueChanged first, then any ValueChanged subscribers.
      OnValueChanged(new PositionEventArgs(position, this));
      if (ValueChanged != null)
        ValueChanged(this, EventArgs.Empty);
    }
    
    public override void SetValue(Position p_Position, object p_Value)
    {
      SetValueInternal(p_Position, (bool) p_Value);
    }

    public void SetCheckedValue(Position p_Position, bool p_bChecked)
    {
      SetValueInternal(p_Position, p_bChecked);
    }

    public bool GetCheckedValue(Position p_Position)
    {
      return GetValueInternal(p_Position);
    }

    public CheckBoxStatus GetCheckBoxStatus(Position p_Position)
    {
      return new CheckBoxStatus(true,  GetValueInternal(p_Position), "");
    }

    public event EventHandler ValueChanged;
  }

  public class ExtractMethodParameterNameCellVirtual : CellVirtual
  {
    private ExtractMethodParameters myExtractMethodParameters;

    public ExtractMethodParameterNameCellVirtual(ExtractMethodParameters extractMethodParameters)
    {
      myExtractMethodParameters = extractMethodParameters;
      DataModel = new EditorTextBox(typeof (string));
      VisualModel = (IVisualModel) SourceGrid2.VisualModels.Common.Default.Clone(false);
      EnableEdit = true;
      DataModel.Validating += Validate;
    }

    /// <summary>
    /// A null value or a string that ValidityChecker rejects as an identifier sets e.Cancel, which
    /// rejects the edit.
    /// </summary>
    private void Validate(object sender, ValidatingCellEventArgs e)
    {
      string newValue = (string) e.NewValue;
      if (newValue == null)
      {
        e.Cancel = true;
        return;
      }
      if (!Psi.ValidityChecker.IsValidIdentifier(newValue))
        e.Cancel = true;
    }

    public override object GetValue(Position p_Position)
    {
      return myExtractMethodParameters.Parameters[p_Position.Row - 1].Name;
    }

    public override void SetValue(Position p_Position, object p_Value)
    {
      myExtractMethodParameters.Parameters[p_Position.Row - 1].Name = (String) p_Value;
    }
  }

  public class ExtractMethodParameters
  {
    private IExtractMethodModel myExtractMethodModel;

    public IExtractMethodModel ExtractMethodModel
    {
      get
      {
        return myExtractMethodModel;
      }
    }

    public ExtractMethodParameters(IExtractMethodModel extractMethodModel)
    {
      myExtractMethodModel = extractMethodModel;
    }

    /// <summary>
    /// Rebuilt on every read and keeps only by-value (InParameter), out and ref parameters, so the
    /// return value and other transfer types never get a row. Indices match this filtered list, not the model's full
    /// list.
    /// </summary>
    public IExtractMethodParameter[] Parameters
    {
      get
      {
        ArrayList parameters = new ArrayList();
        foreach (IExtractMethodParameter param in myExtractMethodModel.ExtractMethodParameters)
        {
          switch (param.TransferType)
          {
            case TransferType.InParameter:
            case TransferType.OutVariable:
            case TransferType.RefVariable:
              parameters.Add(param);
              break;
          }
        }
        return (IExtractMethodParameter[]) parameters.ToArray(typeof (IExtractMethodParameter));
      }
    }

    /// <summary>
    /// The index goes to the model unchanged; nothing here maps it from the filtered Parameters
    /// list.
    /// </summary>
    public void MoveUp(int i)
    {
      myExtractMethodModel.MoveUp(i);
    }

    public void MoveDown(int i)
    {
      myExtractMethodModel.MoveDown(i);
    }

    /// <summary>
    /// Candidates are parameters whose ParameterType has the Out flag. If any of them has a null
    /// Variable, only those are returned; otherwise all candidates are. Example: a (Out, with a
    /// variable) and b (Out, no variable) give [b]; a alone gives [a]; no Out parameters give an
    /// empty array.
    /// </summary>
    public IExtractMethodParameter[] GetReturnValueCandidates()
    {
      ArrayList returnValueCandidates = new ArrayList();
      ArrayList hintReturns = new ArrayList();
      foreach (IExtractMethodParameter param in myExtractMethodModel.ExtractMethodParameters)
      {
        if ((param.ParameterType & ParameterType.Out) == 0)
          continue;
        returnValueCandidates.Add(param);
        if (param.Variable == null)
          hintReturns.Add(param);
      }
      if (hintReturns.Count == 0)
        return (IExtractMethodParameter[]) returnValueCandidates.ToArray(typeof(IExtractMethodParameter));
      else
        return (IExtractMethodParameter[]) hintReturns.ToArray(typeof(IExtractMethodParameter));
    }

    /// <summary>
    /// Every current ReturnValue parameter is demoted first: exactly Out becomes OutVariable,
    /// anything else becomes RefVariable. Then the given parameter is promoted, and null only
    /// demotes. ReturnValue is filtered out of Parameters, so this changes the grid's rows.
    /// </summary>
    public void ChooseReturnValue(IExtractMethodParameter extractMethodParameter)
    {
      foreach (IExtractMethodParameter param in myExtractMethodModel.ExtractMethodParameters)
      {
        if (param.TransferType != TransferType.ReturnValue)
          continue;
        if (param.ParameterType == ParameterType.Out)
          param.TransferType = TransferType.OutVariable;
        else
          param.TransferType = TransferType.RefVariable;
      }
      if (extractMethodParameter != null)
        extractMethodParameter.TransferType = TransferType.ReturnValue;
    }
  }

  /// <summary>
  /// A read-only display cell with four columns. Column 0 returns null, and SetValue ignores
  /// writes.
  /// </summary>
  public class ExtractMethodParametersCellVirtual: CellVirtual
  {
    private ExtractMethodParameters myExtractMethodParameters;

    public ExtractMethodParameters ExtractMethodParameters
    {
      get
      {
        return myExtractMethodParameters;
      }
    }

    public ExtractMethodParametersCellVirtual(ExtractMethodParameters extractMethodParameters)
    {
      this.myExtractMethodParameters = extractMethodParameters;
    }

    /// <summary>
    /// Counts the parameter rows only; the header row is not included.
    /// </summary>
    public int Rows
    {
      get
      {
        return myExtractMethodParameters.Parameters.Length;
      }
    }

    public int Columns
    {
      get
      {
        return 4;
      }
    }

    public override void SetValue(Position p_Position, object p_Value)
    {
    }

    public override object GetValue(Position p_Position)
    {
      int index = p_Position.Row - 1;
      IExtractMethodParameter param = myExtractMethodParameters.Parameters[index];
      switch (p_Position.Column)
      {

        case 1:
          return GetModifier(param.TransferType);
        case 2:
          return param.Type.PresentableName;
        case 3:
          return param.Name;
        default:
          return null;
      }
    }

    /// <summary>
    /// Throws for any transfer type other than these three; Parameters yields only these three.
    /// </summary>
    private string GetModifier(TransferType transferType)
    {
      switch (transferType)
      {
        case TransferType.InParameter:
          return "<none>";
        case TransferType.OutVariable:
          return "out";
        case TransferType.RefVariable:
          return "ref";
        default:
          throw new ApplicationException("Parameter required");
      }
    }
  }

  /// <summary>
  /// A header cell whose text comes from Headers by column index, so the array needs an entry for
  /// each column shown. Sorting is off: GetSortStatus reports no sort, and SetSortMode does
  /// nothing.
  /// </summary>
  public class VirtualColumnHeader : SourceGrid2.Cells.Virtual.ColumnHeader
  {
    private string[] myHeaders;

    public string[] Headers
    {
      get
      {
        return myHeaders;
      }
    }

    public VirtualColumnHeader(string[] headers)
    {
      myHeaders = headers;
    }

    public override object GetValue(Position p_Position)
    {
      return myHeaders[p_Position.Column];
    }

    public override void SetValue(Position p_Position, object p_Value)
    {
    }

    public override SortStatus GetSortStatus(Position p_Position)
    {
      return new SortStatus(GridSortMode.None, false, null);
    }

    public override void SetSortMode(Position p_Position, GridSortMode p_Mode)
    {
    }
  }
}
