/*
 * Finds the control-flow edges that cross the boundary of a statement range. The constructor walks
 * every element of the graph and keeps those whose source element lies inside the range. For each
 * of them it records incoming ribs that come from outside the range as entries. When the EXITS
 * flag is set, it also records outgoing ribs that leave the range or have no target as exits. All
 * collection happens during construction, so the lists are complete once the constructor returns
 * and are afterwards only read through the properties.
 */
using System.Collections;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.CSharp;
using JetBrains.MelbeTra.Psi.ControlFlow2;
using JetBrains.MelbeTra.Psi.ControlFlow2.CSharp;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.ContextActions.CSharp.Util
{
  internal class ControlFlowEdgesCollector
  {
    /// <summary>
    /// Flag set chosen by the caller; only the EXITS bit is tested here.
    /// </summary>
    private readonly ControlFlowEdgesCollectionType myType;
    private StatementsRangeWrapper myStatementsRange;

    public ControlFlowEdgesCollector(ICSharpControlFlowGraf graf, StatementsRangeWrapper range, ControlFlowEdgesCollectionType type)
    {
      myType = type;
      myStatementsRange = range;
      foreach (IControlFlowElement element in graf.AllElements)
      {
        ICSharpControlFlowElement cElement = element as ICSharpControlFlowElement;
        // GrayToken is control control flow elemnt and doesn't own unique IStatement.
        if (cElement != null && cElement.SourceElement != null && myStatementsRange.Contains((ICSharpElement) cElement.SourceElement))
        {
          // Exits are gathered only when the EXITS bit is set, while entries are gathered for
          // every in-range element whatever the flags are.
          if ((myType & ControlFlowEdgesCollectionType.EXITS) == ControlFlowEdgesCollectionType.EXITS)
            ExamineExits(cElement);
          ExamineEntries(cElement);
        }
      }
    }

    public ControlFlowEdgesCollector(ICSharpControlFlowGraf graf, IStatementsRange range, ControlFlowEdgesCollectionType type)
      : this(graf, new StatementsRangeWrapper(range), type)
    {
    }

    private void ExamineExits(ICSharpControlFlowElement element)
    {
      foreach (IControlFlowRib rawRib in element.Exits)
      {
        ICSharpControlFlowRib rib = rawRib as ICSharpControlFlowRib;
        if (rib != null)
        {
          // A rib is an exit when it has no target, its target has no source element, or the
          // target lies outside the range; ribs between two in-range elements are internal and
          // skipped.
          if (rib.Target == null || rib.Target.SourceElement == null || !myStatementsRange.Contains((ICSharpElement) rib.Target.SourceElement))
          {
            myExits.Add(rib);
          }
        }
      }
    }

    private void ExamineEntries(ICSharpControlFlowElement element)
    {
      foreach (IControlFlowRib rawRib in element.Entries)
      {
        ICSharpControlFlowRib rib = rawRib as ICSharpControlFlowRib;
        if (rib != null)
        {
          // An entry is a rib whose source is null or outside the range, so jumps from inside the
          // range back into it are not counted.
          if (rib.SourceElement == null || !myStatementsRange.Contains((ICSharpElement) rib.SourceElement))
          {
            myEntries.Add(rib);
          }
        }
      }
    }

    /// <summary>
    /// Both lists are filled only by the constructor.
    /// </summary>
    private ArrayList myExits = new ArrayList();
    private ArrayList myEntries = new ArrayList();

    public IList Exits
    {
      get
      {
        // Reading Exits asserts the collector was built with the EXITS flag, because otherwise the
        // list stays empty whatever the graph contains.
        Logger.Assert((myType & ControlFlowEdgesCollectionType.EXITS) == ControlFlowEdgesCollectionType.EXITS, "Incorrect Type");
        return myExits;
      }
    }

    public ArrayList Entries
    {
      get
      {
        Logger.Assert(true, "Incorrect Type");
        return myEntries;
      }
    }
  }
}
