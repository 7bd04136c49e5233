/*
 * Control-flow instruction for a read of a variable. It pairs one code element with the
 * VariableInfo it touches, always corresponds to that element, and prints as ACCESS(name). Linking
 * to the next instruction comes from SimpleInstruction.
 */
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Psi.ControlFlow.Impl;

namespace JetBrains.MelbeTra.Psi.ControlFlow.Error.Impl
{
  internal class AccessInstruction : SimpleInstruction, IAccessInstruction
  {

    public AccessInstruction(IElement codeElement, VariableInfo info)
    {
      myCodeElement = codeElement;
      myVariableInfo = info;      
    }
    
     
    #region IAccessInstruction Members

    public IElement AccessElement
    {
      get
      {
        return myCodeElement;
      }
    }

    public VariableInfo AccessedVariable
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
        return true;
      }
    }

    /// <summary>
    /// A new one-element array is built on every read, so callers can change it without affecting
    /// the instruction.
    /// </summary>
    public override IElement[] CodeElements
    {
      get
      {
        IElement[] elements = new IElement[1];
        elements[0] = myCodeElement;
        return elements;
      }
    }

    #endregion

    public override string ToString()
    {
      return "ACCESS("+myVariableInfo.Name+")";
    }

    readonly VariableInfo myVariableInfo;
    readonly IElement myCodeElement = null;
  }
}
