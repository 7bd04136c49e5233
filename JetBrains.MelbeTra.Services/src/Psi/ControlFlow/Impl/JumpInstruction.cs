/*
 * An unconditional jump to one label. It can carry one code element and graphs attached through
 * SetCalls.
 */
using JetBrains.MelbeTra.Psi.Impl;

namespace JetBrains.MelbeTra.Psi.ControlFlow.Impl
{
  internal class JumpInstruction : Instruction, IJumpInstruction
  {
    private ILabelInstruction myLabel;
    private IElement[] myCodeElements;
    private bool myCorrespondsToCodeElement;

    private IGraph[] myCalls = null;
    private static IGraph[] EMPTY_CALL_ARRAY = new IGraph[0];

    public JumpInstruction(ILabelInstruction labelInstruction, IElement codeElement, bool correspondsToCodeElement)
    {
      myLabel = labelInstruction;
      // A null code element gives an empty array. Whether the jump matches code is set on its own
      // by the flag, apart from the element.
      myCodeElements = codeElement != null ? new IElement[] { codeElement } : EmptyArray.ELEMENT;
      myCorrespondsToCodeElement = correspondsToCodeElement;
    }

    public override bool CorrespondsToCodeElement { get { return myCorrespondsToCodeElement; } }

    public override IElement[] CodeElements
    {
      get 
      { 
        return myCodeElements; 
      }
    }

    public ILabelInstruction Label
    {
      get
      {
        return myLabel;
      }
    }

    public IGraph[] Calls
    {
      get
      {
        if (myCalls == null)
          return EMPTY_CALL_ARRAY;

        return myCalls;
      }
    }

    public void SetCalls(IGraph[] calls)
    {
      myCalls = calls;
    }

    public override string ToString()
    {
      // A null label prints as "GOTO ". With two graphs attached, the text becomes "GOTO L [
      // COMPOUND, COMPOUND ]".
      string res = "GOTO " + (Label != null ? Label.Name : null);

      IGraph[] calls = Calls;
      if (calls.Length > 0)
      {
        res += " [ ";
        for (int i = 0; i < calls.Length; ++i)
        {
          if (i > 0)
            res += ", ";
          res += "COMPOUND";
        }
        res += " ]";
      }
      return res;
    }
  }
}
