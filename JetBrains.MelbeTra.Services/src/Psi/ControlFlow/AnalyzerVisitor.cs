/*
 * Computes, by forward dataflow over a control-flow graph, which variables a statement range reads
 * before writing them (inputs) and which of the variables it writes are read after it (outputs).
 * Visit first marks the graph instructions that belong to the range, and then runs the base
 * traversal with the overrides below as its hooks. Each AnalyzerData carries VariableState flags
 * for each variable, plus whether its path has entered the range and whether it has left it.
 * ProcessInstructionAfterTransformation reads those flags to fill the input list and the output
 * candidates, which the two properties expose.
 */
using System;
using System.Collections;

using JetBrains.MelbeTra.Util;

using JetBrains.MelbeTra.Psi.ControlFlow.Error;
using JetBrains.MelbeTra.Psi.ControlFlow.Impl;

namespace JetBrains.MelbeTra.Psi.ControlFlow
{
  internal class AnalyzerVisitor : ControlFlowVisitor
  {
    private IGraph myGraph;
    private IStatementsRange myRange;
    /// <summary>
    /// Spans the range's statements; it is used only to tell whether a local is declared inside the
    /// range.
    /// </summary>
    private TextRange myTextRange;

    /// <summary>
    /// Graph instructions judged to lie in the range. Visit fills this set, and the transformation
    /// hooks test it, so it must be complete before the traversal starts.
    /// </summary>
    private HashSet myRangeInstructions;
    /// <summary>
    /// Inputs in the order first found; the Contains check before each Add keeps duplicates out.
    /// </summary>
    private ArrayList /* OF IVariable */ myInputVariables;
    /// <summary>
    /// Variables whose state met OutputCriterium at some access; only membership matters here.
    /// </summary>
    private HashSet /* OF IVariable */ myOutputVariables;
    /// <summary>
    /// Variables written in the range, in first-write order; OutputVariables filters this list by
    /// myOutputVariables.
    /// </summary>
    private ArrayList /* OF IVariable */ myOutputVariablesOrder;

    /// <summary>
    /// The range's text runs from the start of its first statement to the end of its last.
    /// </summary>
    public AnalyzerVisitor(IGraph graph, IStatementsRange range)
    {
      myGraph = graph;
      myRange = range;
      // The range must hold at least one statement, since indexes 0 and Length - 1 are read.
      IStatement[] statements = range.Statements;
      myTextRange = new TextRange(statements[0].ToTreeNode().GetRange().StartOffset,
        statements[statements.Length - 1].ToTreeNode().GetRange().EndOffset);
      myRangeInstructions = new HashSet();
      myInputVariables = new ArrayList();
      myOutputVariables = new HashSet();
      myOutputVariablesOrder = new ArrayList();
    }

    #region Overriden methods

    /// <summary>
    /// Each path starts with no variable flags and with both range flags false.
    /// </summary>
    protected override object CreateInitialData()
    {
      return new AnalyzerData();
    }

    /// <summary>
    /// Nested graph calls leave the data unchanged.
    /// </summary>
    protected override void TransformData(IGraph call, object data)
    {
    }

    /// <summary>
    /// True when an access to a struct-typed variable is really a write through it. The method
    /// walks outward through the reference expressions that the variable qualifies. For p.X.Y = 1
    /// the walk goes p, then p.X, then p.X.Y, and finds an assignment destination; for p.M() it
    /// finds an invocation. Accesses that are not reference expressions, and variables that are not
    /// structs, give false.
    /// </summary>
    private bool MayBeAssignment(IAccessInstruction instruction)
    {
      IReferenceExpression expression = instruction.AccessElement as IReferenceExpression;
      if (expression == null)
        return false;
      IVariable variable = instruction.AccessedVariable.Variable;
      IDeclaredType variableType = variable.Type as IDeclaredType;
      if (variableType == null)
        return false;
      IStruct str = variableType.GetTypeElement() as IStruct;
      if (str == null)
        return false;
      do
      {
        expression = ReferenceExpressionNavigator.GetByQualifierExpression(expression);
        if (expression == null)
          return false;
        if (InvocationExpressionNavigator.GetByInvokedExpression(expression) != null)
          return true;
        if (AssignmentExpressionNavigator.GetByDest(expression) != null)
          return true;
      }
      while (expression != null);

      return false;
    }

    /// <summary>
    /// Inside the range, a read marks the variable as read-before-write unless every path so far
    /// has already assigned it in the range. An assignment, or a struct write found by
    /// MayBeAssignment, sets both the may-assigned and always-assigned flags. The first instruction
    /// outside the range after entering it sets myRangeLeaved, which stays set; from then on the
    /// after-range flags are updated the same way.
    /// </summary>
    protected override void TransformData(IInstruction instruction, object data)
    {
      AnalyzerData current = (AnalyzerData) data;
      if (myRangeInstructions.Contains(instruction))
      {
        current.myRangeVisited = true;
        if (instruction is IAccessInstruction)
        {
          IVariable variable = ((IAccessInstruction) instruction).AccessedVariable.Variable;
          VariableState state = current[variable];
          // This check runs before the assignment flags below are set. So for p.X = 1, where p had
          // no earlier assignment, p still counts as read first.
          if ((state & VariableState.AlwaysAssignedInRange) == VariableState.None)
            current[variable] = state | VariableState.MayBeAccessedInRangeBeforeAssigningInRange;
          if (MayBeAssignment((IAccessInstruction) instruction))
          {
            state = current[variable];
            current[variable] = state | VariableState.MayBeAssignedInRange | VariableState.AlwaysAssignedInRange;
          }
        }
        else if (instruction is IAssignmentInstruction)
        {
          IVariable variable = ((IAssignmentInstruction) instruction).AssignedVariable.Variable;
          VariableState state = current[variable];
          current[variable] = state | VariableState.MayBeAssignedInRange | VariableState.AlwaysAssignedInRange;
        }
      }
      else
      {
        // Leaving is recorded only after entering, so code before the range never touches the
        // after-range flags.
        if (current.myRangeVisited)
          current.myRangeLeaved = true;
      }

      if (current.myRangeLeaved)
      {
        if (instruction is IAccessInstruction)
        {
          IVariable variable = ((IAccessInstruction) instruction).AccessedVariable.Variable;
          VariableState state = current[variable];
          if ((state & VariableState.AlwaysAssignedAfterRange) == VariableState.None)
            current[variable] = state | VariableState.MayBeAccessedAfterRangeBeforeAssigningAfterRange;
          if (this.MayBeAssignment((IAccessInstruction) instruction))
          {
            state = current[variable];
            current[variable] = state | VariableState.AlwaysAssignedAfterRange;
          }
        }
        else if (instruction is IAssignmentInstruction)
        {
          IVariable variable = ((IAssignmentInstruction) instruction).AssignedVariable.Variable;
          VariableState state = current[variable];
          current[variable] = state | VariableState.AlwaysAssignedAfterRange;
        }
      }
    }

    /// <summary>
    /// Merges the data of another incoming path into current. May-flags are unioned and
    /// AlwaysAssignedInRange is intersected, so x assigned on only one branch ends up may-assigned
    /// but not always-assigned. After-range flags come only from paths that have left the range:
    /// the read flag is unioned over those paths and AlwaysAssignedAfterRange is intersected over
    /// them. Returns true if any variable's flags or either range flag changed.
    /// </summary>
    protected override bool Append(object data, object additionalData)
    {
      bool changed = false;
      AnalyzerData current = (AnalyzerData) data;
      AnalyzerData additional = (AnalyzerData) additionalData;
      Hashtable updated = new Hashtable();
      Hashtable allVariables = new Hashtable();
      foreach (IVariable variable in current.Variables)
        allVariables[variable] = variable;
      foreach (IVariable variable in additional.Variables)
        allVariables[variable] = variable;
      foreach (IVariable variable in allVariables.Keys)
      {
        VariableState currentState = current[variable];
        VariableState additionalState = additional[variable];
        VariableState mergedState = currentState | additionalState;
        VariableState intersectionState = currentState & additionalState;

        VariableState rangeAfterState = VariableState.None;
        if (current.myRangeLeaved)
          rangeAfterState |= currentState;
        if (additional.myRangeLeaved)
          rangeAfterState |= additionalState;

        // Starts with all bits set, so the ANDs below keep only what every path that left the
        // range has in common; it is used only when at least one path has left.
        VariableState invertRangeState = ~VariableState.None;
        if (current.myRangeLeaved)
          invertRangeState &= currentState;
        if (additional.myRangeLeaved)
          invertRangeState &= additionalState;

        // newState holds only the flags named here; any other bit in currentState makes it differ.
        VariableState newState =
          (mergedState & VariableState.MayBeAccessedInRangeBeforeAssigningInRange) |
          (mergedState & VariableState.MayBeAssignedInRange) |
          (intersectionState & VariableState.AlwaysAssignedInRange);
        if (current.myRangeLeaved || additional.myRangeLeaved)
          newState |= (rangeAfterState & VariableState.MayBeAccessedAfterRangeBeforeAssigningAfterRange) |
            (invertRangeState & VariableState.AlwaysAssignedAfterRange);

        if (newState != currentState)
        {
          updated[variable] = newState;
          changed = true;
        }
      }
      IDictionaryEnumerator it = updated.GetEnumerator();
      while (it.MoveNext())
      {
        current[(IVariable) it.Key] = (VariableState) it.Value;
      }

      // A merge only ever turns range flags on, never off.
      if (additional.myRangeVisited && !current.myRangeVisited)
      {
        current.myRangeVisited = true;
        changed = true;
      }
      if (additional.myRangeLeaved && !current.myRangeLeaved)
      {
        current.myRangeLeaved = true;
        changed = true;
      }

      return changed;
    }

    protected override object Clone(object data)
    {
      return ((AnalyzerData) data).Clone();
    }

    protected override object Copy(object from, object to)
    {
      return ((AnalyzerData) from).CopyTo((AnalyzerData) to);
    }

    /// <summary>
    /// Collects results from the data at an instruction. A range read flagged as read-before-write
    /// adds the variable to the inputs, unless it is a local whose first declaration lies inside
    /// the range's text. Range writes record the first-write order. Any read anywhere whose state
    /// has all OutputCriterium bits makes the variable an output candidate.
    /// </summary>
    protected override void ProcessInstructionAfterTransformation(IInstruction instruction, object data)
    {
      if (myRangeInstructions.Contains(instruction))
      {
        if (instruction is IAccessInstruction)
        {
          IVariable variable = ((IAccessInstruction) instruction).AccessedVariable.Variable;
          if ((((AnalyzerData) data)[variable] & VariableState.MayBeAccessedInRangeBeforeAssigningInRange) ==
              VariableState.MayBeAccessedInRangeBeforeAssigningInRange)
          {
            if (!myInputVariables.Contains(variable))
            {
              bool isOutside = true;
              // Only locals are checked against the text; every other variable counts as declared
              // outside.
              if (variable is ILocalVariable)
              {
                IDeclaration[] declartions = variable.GetDeclarations();
                isOutside = !(myTextRange.Contains(declartions[0].ToTreeNode().GetRange()));
              }
              if (isOutside)
                myInputVariables.Add(variable);
            }
          }
          if (MayBeAssignment((IAccessInstruction) instruction))
          {
            if (!myOutputVariablesOrder.Contains(variable))
              myOutputVariablesOrder.Add(variable);
          }
        }
        else if (instruction is IAssignmentInstruction)
        {
          IVariable variable = ((IAssignmentInstruction) instruction).AssignedVariable.Variable;
          if (!myOutputVariablesOrder.Contains(variable))
            myOutputVariablesOrder.Add(variable);
        }
      }

      if (instruction is IAccessInstruction)
      {
        IVariable variable = ((IAccessInstruction) instruction).AccessedVariable.Variable;
        if ((((AnalyzerData) data)[variable] & VariableState.OutputCriterium) == VariableState.OutputCriterium)
        {
          myOutputVariables.Add(variable);
        }
      }
    }

    protected override void ProcessInstructionBeforeTransformation(IInstruction instruction, object data)
    {
    }

    #endregion

    /// <summary>
    /// Inputs in the order they were first met.
    /// </summary>
    public IVariable[] InputVariables
    {
      get { return (IVariable[]) myInputVariables.ToArray(typeof (IVariable)); }
    }

    /// <summary>
    /// Variables both written in the range and meeting OutputCriterium, in first-write order. For
    /// example, order [a, b, c] with the set {c, a} gives [a, c].
    /// </summary>
    public IVariable[] OutputVariables
    {
      get
      {
        ArrayList results = new ArrayList();

        foreach (IVariable variable in myOutputVariablesOrder)
        {
          if (myOutputVariables.Contains(variable))
            results.Add(variable);
        }

        return (IVariable[]) results.ToArray(typeof (IVariable));
      }
    }

    /// <summary>
    /// Walks the instructions in graph order. Range membership starts at the first instruction with
    /// an element inside the first statement. Once an element of the last statement has been seen,
    /// the first element outside it excludes that instruction and every later one. With I1 before
    /// the range, I2 in the first statement, I3 in the last and I4 after, only I2 and I3 are
    /// marked.
    /// </summary>
    public void Visit()
    {
      IStatement[] ranges = myRange.Statements;
      IStatement firstStatement = ranges[0];
      IStatement lastStatement = ranges[ranges.Length - 1];
      IInstruction firstInstruction = null;
      IInstruction lastInstruction = null;
      bool hasExtraExitPoints = false;

      foreach (IInstruction instruction in myGraph.Instructions)
      {
        foreach (IElement element in instruction.CodeElements)
        {
          ITreeNode node = element.ToTreeNode();
          if (firstInstruction == null && firstStatement.ToTreeNode().Contains(node))
            firstInstruction = instruction;
          if (lastStatement.ToTreeNode().Contains(node))
            lastInstruction = instruction;
          else if (lastInstruction != null)
            hasExtraExitPoints = true;
        }
        if (firstInstruction != null && !hasExtraExitPoints)
          myRangeInstructions.Add(instruction);
      }

      VisitGraph(myGraph);
    }
  }
}
