/*
 * Control-flow instruction for a write to a variable. It has two forms: one tied to the assigned
 * reference expression, and one built from the variable alone, which has no expression and no code
 * element. The VariableInfo is kept in both forms and appears in ToString as ASSIGN(name).
 */
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Psi.ControlFlow.Impl;
using JetBrains.MelbeTra.Psi.Impl;

namespace JetBrains.MelbeTra.Psi.ControlFlow.Error.Impl
{
  internal class AssignmentInstruction : SimpleInstruction, IAssignmentInstruction
  {
    readonly VariableInfo myVariableInfo;
    readonly IReferenceExpression myExpression = null;
    
    /// <summary>
    /// Variable-only form: the expression stays null, so CorrespondsToCodeElement is false and
    /// CodeElements is empty; a new VariableInfo is built from the variable.
    /// </summary>
    public AssignmentInstruction(IVariable variable)
    {
      Logger.Assert( variable != null );
      myVariableInfo = new VariableInfo(variable);      
    }                  
    
    /// <summary>
    /// Expression form: the given VariableInfo is stored as is, and ToString prints "null" if it is
    /// null.
    /// </summary>
    public AssignmentInstruction(IReferenceExpression expression, VariableInfo info)
    {
      Logger.Assert( expression != null );
      myExpression = expression;
      myVariableInfo = info;      
    }
               
    #region IAssignmentInstruction Members

    public IReferenceExpression AssignmentExpression
    {
      get
      {
        return myExpression;
      }
    }


    public VariableInfo AssignedVariable
    {
      get
      {
        return myVariableInfo;
      }
    }

    #endregion

    #region IInstruction Members

    public override bool CorrespondsToCodeElement
    {
      get
      {
        return myExpression!=null;
      }
    }

    public override IElement[] CodeElements
    {
      get
      {
         // Without an expression this returns the shared EmptyArray.ELEMENT; otherwise it returns
         // a new one-element array.
         if (myExpression == null)
           return EmptyArray.ELEMENT;
         else
         {
           IElement[] elements = new IElement[1];
           elements[0] = myExpression;
           return elements;
         }
      }
    }

    #endregion

    public override string ToString()
    {
      return "ASSIGN("+( myVariableInfo!=null?myVariableInfo.Name:"null")+")";
    }
  }
}
