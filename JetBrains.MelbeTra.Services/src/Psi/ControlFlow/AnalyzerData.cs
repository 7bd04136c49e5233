/*
 * Keeps a state per variable plus two range flags for one point of an analysis. Clone and CopyTo
 * give a copy whose table is separate, so writes through the indexer on one copy do not show up in
 * the other. A variable with no entry reads as VariableState.None.
 */
using System.Collections;

namespace JetBrains.MelbeTra.Psi.ControlFlow
{
  internal class AnalyzerData
  {
    private Hashtable myVariableStates = new Hashtable();

    public bool myRangeVisited = false;
    public bool myRangeLeaved = false;

    public AnalyzerData()
    {
    }

    public AnalyzerData Clone()
    {
      AnalyzerData clonedData = new AnalyzerData();
      clonedData.myRangeVisited = myRangeVisited;
      clonedData.myRangeLeaved = myRangeLeaved;

      clonedData.myVariableStates = (Hashtable)myVariableStates.Clone();
      return clonedData;
    }

    public AnalyzerData CopyTo(AnalyzerData to)
    {
      // With no target, a fresh clone is returned, so the caller always gets an object back.
      if (to == null) return Clone();
      to.myRangeVisited = myRangeVisited;
      to.myRangeLeaved = myRangeLeaved;

      // The table is duplicated rather than shared, so the target's later writes leave this
      // instance alone.
      to.myVariableStates = (Hashtable)myVariableStates.Clone();
      return to;
    }

    public VariableState this[IVariable variable]
    {
      get
      {
        // A missing key yields null, which maps to None, so callers never see a null state.
        object obj = myVariableStates[variable];
        if (obj == null) return VariableState.None;
        return (VariableState)obj;
      }
      set
      {
        myVariableStates[variable] = value;
      }
    }

    public IEnumerable Variables { get { return myVariableStates.Keys; } }
  }
}
