/*
 * A branch instruction that may go to any of several labels, and it can carry extra graphs that
 * are attached through SetCalls. It never corresponds to a code element. ToString lists the label
 * names, then one "COMPOUND" for each attached graph.
 */
namespace JetBrains.MelbeTra.Psi.ControlFlow.Impl
{
  internal class ConditionalJumpInstruction : SimpleInstruction, IConditionalJumpInstruction
  {
    private ILabelInstruction[] myLabels;
    private static IGraph[] EMPTY_CALL_ARRAY = new IGraph[0];

    private IGraph[] myCalls = null;

    public IGraph[] Calls
    {
      get
      {
        // With no graphs set, the getter returns a shared empty array rather than null.
        if (myCalls == null)
          return EMPTY_CALL_ARRAY;
        return myCalls;
      }
    }

    public void SetCalls(IGraph[] calls)
    {
      myCalls = calls;
    }

    public ConditionalJumpInstruction(ILabelInstruction[] labels)
    {
      // The labels are copied, so later changes to the caller's array do not alter this jump.
      myLabels = (ILabelInstruction[])labels.Clone();
    }

    public override bool CorrespondsToCodeElement { get { return false; } }

    public override IElement[] CodeElements
    {
      get
      {
        return Psi.Impl.EmptyArray.ELEMENT;
      }
    }

    public override string ToString()
    {
      string res = "CONDITIONAL_GOTO";
      // Reads the first entry, so the label array is expected to hold at least one label.
      if (myLabels[0] != null)
      {
        res += " " + myLabels[0].Name;
        for (int i = 1; i < myLabels.Length; ++i)
          res += ", " + myLabels[i].Name;
      }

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
    
    public ILabelInstruction[] Labels { get { return myLabels; } }
  }
}
