using System;
using System.Collections;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.ControlFlow;
using JetBrains.MelbeTra.Psi.ControlFlow.Error;

namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl
{
  /// <summary>
  /// Dataflow pass over a function's error graph for ControlFlowProblemHighlighter. Its data is a
  /// LocalVariableState table with one slot per VariableInfo of the local variables map: ALWAYS
  /// flags hold on every path, MAYBE flags on some path. It finds reads of variables not surely
  /// assigned, unreachable code, switch sections that run into the next one, and a non-void body
  /// whose end can be reached.
  /// </summary>
  internal class CodeGraphInspector : ControlFlowVisitor
  {
    /// <summary>
    /// What the pass found in the graph's code.
    /// </summary>
    public class InspectionData
    {
      private ArrayList myUnreachableCodeElements = new ArrayList();
      private ArrayList myUnfinishedSwitchSections = new ArrayList();

      /// <summary>
      /// The first code element of each run of instructions that no path reaches.
      /// </summary>
      public ArrayList UnreachableCodeElements
      {
        get { return myUnreachableCodeElements; }
      }

      /// <summary>
      /// A switch label whose previous section falls into it, or the switch statement whose last
      /// section falls out of its end.
      /// </summary>
      public ArrayList UnfinishedSwitchSections
      {
        get { return myUnfinishedSwitchSections; }
      }
    }

    private const LocalVariableState ASSIGNED = LocalVariableState.ALWAYS_ASSIGNED | LocalVariableState.MAYBE_ASSIGNED;
    private const LocalVariableState ACCESSED = LocalVariableState.ALWAYS_ACCESSED | LocalVariableState.MAYBE_ACCESSED;
    private const LocalVariableState ALWAYS = LocalVariableState.ALWAYS_ASSIGNED | LocalVariableState.ALWAYS_ACCESSED;
    private const LocalVariableState MAYBE = LocalVariableState.MAYBE_ASSIGNED | LocalVariableState.MAYBE_ACCESSED;

    private Hashtable myLocalVariables;
    private LocalVariableState[] myInitialData;
    private Hashtable myTables = new Hashtable();
    private ArrayList myNotInitializedUsages = new ArrayList();
    private InspectionData myData = new InspectionData();
    private bool myReturnIsMissed = false;

    /// <summary>
    /// localVariables maps each VariableInfo to its slot in the tables.
    /// </summary>
    public CodeGraphInspector(Hashtable localVariables) : this(localVariables, null)
    {
    }

    private CodeGraphInspector(Hashtable localVariables, LocalVariableState[] initialData)
    {
      myLocalVariables = localVariables;
      myInitialData = initialData;
    }

    public void Inspect(IGraph graph)
    {
      VisitGraph(graph);

      bool inUnreachableRun = false;
      foreach (IInstruction instruction in graph.Instructions)
      {
        if (myTables.ContainsKey(instruction))
        {
          inUnreachableRun = false;
          CheckInstruction(graph, instruction);
        }
        else if (instruction.CorrespondsToCodeElement && !inUnreachableRun)
        {
          inUnreachableRun = true;
          myData.UnreachableCodeElements.Add(instruction.CodeElements[0]);
        }
      }

      // The pre-return chain (reads of out and ref parameters) lies outside the instruction list.
      IInstruction preReturn = graph.PreReturnInstruction;
      while (preReturn is ISimpleInstruction)
      {
        if (myTables.ContainsKey(preReturn))
          CheckInstruction(graph, preReturn);
        preReturn = ((ISimpleInstruction) preReturn).Next;
      }
    }

    /// <summary>
    /// The table on entry to the instruction, or null when no path reaches it.
    /// </summary>
    public LocalVariableState[] GetTable(IInstruction instruction)
    {
      return (LocalVariableState[]) myTables[instruction];
    }

    /// <summary>
    /// Reads of variables not assigned on every path before them: reference expressions, and the
    /// declarations of out parameters left unassigned at return.
    /// </summary>
    public ArrayList NotInitializedUsages
    {
      get { return myNotInitializedUsages; }
    }

    public InspectionData GetData()
    {
      return myData;
    }

    /// <summary>
    /// True when control can run off the end of the body without a return statement.
    /// </summary>
    public bool ReturnIsMissed
    {
      get { return myReturnIsMissed; }
    }

    private void CheckInstruction(IGraph graph, IInstruction instruction)
    {
      LocalVariableState[] table = (LocalVariableState[]) myTables[instruction];
      if (instruction is IAccessInstruction)
      {
        IAccessInstruction access = (IAccessInstruction) instruction;
        if (Slot(access.AccessedVariable) >= 0 && !IsAssigned(access.AccessedVariable, table) &&
            !myNotInitializedUsages.Contains(access.AccessElement))
          myNotInitializedUsages.Add(access.AccessElement);
      }
      else if (instruction is IJumpInstruction && !instruction.CorrespondsToCodeElement)
      {
        IJumpInstruction jump = (IJumpInstruction) instruction;
        if (jump.Label == graph.PreReturnInstruction)
          myReturnIsMissed = true;
        else
        {
          IElement element = instruction.CodeElements[0];
          if (element is ISwitchLabelStatement || element is ISwitchStatement)
            myData.UnfinishedSwitchSections.Add(element);
        }
      }
    }

    private int Slot(VariableInfo info)
    {
      object slot = myLocalVariables[info];
      if (slot == null)
        return -1;
      return (int) slot;
    }

    private bool Has(VariableInfo info, LocalVariableState[] table, LocalVariableState state)
    {
      int slot = Slot(info);
      return slot >= 0 && (table[slot] & state) != 0;
    }

    /// <summary>
    /// Assigned itself, through an enclosing struct, or field by field.
    /// </summary>
    private bool IsAssigned(VariableInfo info, LocalVariableState[] table)
    {
      for (VariableInfo current = info; current != null; current = current.Parent)
      {
        if (Has(current, table, LocalVariableState.ALWAYS_ASSIGNED)) return true;
      }
      return AllFieldsAssigned(info, table);
    }

    private bool AllFieldsAssigned(VariableInfo info, LocalVariableState[] table)
    {
      if (!info.IsStruct) return false;
      foreach (VariableInfo child in info.Children)
      {
        if (!Has(child, table, LocalVariableState.ALWAYS_ASSIGNED) && !AllFieldsAssigned(child, table))
          return false;
      }
      return true;
    }

    private void Assign(VariableInfo info, LocalVariableState[] table)
    {
      int slot = Slot(info);
      if (slot >= 0)
        table[slot] |= ASSIGNED;
      foreach (VariableInfo child in info.Children)
        Assign(child, table);
    }

    #region ControlFlowVisitor

    protected override object CreateInitialData()
    {
      if (myInitialData != null)
        return myInitialData.Clone();
      return new LocalVariableState[myLocalVariables.Count];
    }

    protected override void TransformData(IInstruction instruction, object data)
    {
      LocalVariableState[] table = (LocalVariableState[]) data;
      // The last entry table kept is the settled one: any later change queues the instruction again.
      myTables[instruction] = table.Clone();
      if (instruction is IAssignmentInstruction)
      {
        Assign(((IAssignmentInstruction) instruction).AssignedVariable, table);
      }
      else if (instruction is IAccessInstruction)
      {
        int slot = Slot(((IAccessInstruction) instruction).AccessedVariable);
        if (slot >= 0)
          table[slot] |= ACCESSED;
      }
    }

    /// <summary>
    /// A finally block run on the way: its own graph is inspected from this table, and the table at
    /// its end takes the place of this one.
    /// </summary>
    protected override void TransformData(IGraph call, object data)
    {
      LocalVariableState[] table = (LocalVariableState[]) data;
      CodeGraphInspector inspector = new CodeGraphInspector(myLocalVariables, table);
      inspector.Inspect(call);
      foreach (IElement element in inspector.NotInitializedUsages)
      {
        if (!myNotInitializedUsages.Contains(element))
          myNotInitializedUsages.Add(element);
      }
      LocalVariableState[] exit = inspector.GetTable(call.ReturnExit);
      if (exit != null)
        Array.Copy(exit, table, table.Length);
    }

    protected override bool Append(object data, object additionalData)
    {
      LocalVariableState[] table = (LocalVariableState[]) data;
      LocalVariableState[] additional = (LocalVariableState[]) additionalData;
      bool changed = false;
      for (int i = 0; i < table.Length; i++)
      {
        LocalVariableState merged = (table[i] & additional[i] & ALWAYS) | ((table[i] | additional[i]) & MAYBE);
        if (merged != table[i])
        {
          table[i] = merged;
          changed = true;
        }
      }
      return changed;
    }

    protected override object Clone(object data)
    {
      return ((LocalVariableState[]) data).Clone();
    }

    protected override object Copy(object from, object to)
    {
      if (to == null)
        return Clone(from);
      Array.Copy((LocalVariableState[]) from, (LocalVariableState[]) to, ((LocalVariableState[]) from).Length);
      return to;
    }

    protected override void ProcessInstructionBeforeTransformation(IInstruction instruction, object data)
    {
    }

    protected override void ProcessInstructionAfterTransformation(IInstruction instruction, object data)
    {
    }

    #endregion
  }
}
