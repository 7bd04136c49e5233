/*
 * Analyzes a statement range inside a function. It builds the function's control-flow graph and
 * takes the instructions from the first one touching the first statement through the last one
 * touching the last statement. It then runs AnalyzerVisitor for the input and output variables,
 * and classifies the jumps that cross the range boundary. All the work happens in the constructor,
 * and the accessors only return the stored results.
 */
using System.Collections;

using JetBrains.MelbeTra.Util;

using JetBrains.MelbeTra.Psi.ControlFlow.Impl;

namespace JetBrains.MelbeTra.Psi.ControlFlow
{
  public class ControlFlowAnalyzer
  {
    private IStatementsRange myStatementsRange;
    private IGraph myGraph;
    private IInstruction myFirstInstruction = null;
    private IInstruction myLastInstruction = null;
    private IVariable[] myInputVariables;
    private IVariable[] myOutputVariables;
    private ArrayList myExitPoints = new ArrayList();
    private bool myHasExtraEntryPoint = false;

    public ControlFlowAnalyzer(IFunctionDeclaration functionDeclaration, IStatementsRange statementsRange)
    {
      myStatementsRange = statementsRange;
      myGraph = ControlFlowUtil.BuildGraph(functionDeclaration);

      IStatement[] ranges = myStatementsRange.Statements;
      IStatement firstStatement = ranges[0];
      IStatement lastStatement = ranges[ranges.Length - 1];

      // Holds the instructions from first to last inclusive, in graph order. If no first
      // instruction was found the set stays empty; if no last one was found it runs to the end of
      // the graph.
      HashSet instructions = new HashSet();
      foreach (IInstruction instruction in myGraph.Instructions)
      {
        foreach (IElement element in instruction.CodeElements)
        {
          ITreeNode node = element.ToTreeNode();
          if (myFirstInstruction == null && firstStatement.ToTreeNode().Contains(node))
            myFirstInstruction = instruction;
          if (lastStatement.ToTreeNode().Contains(node))
            myLastInstruction = instruction;
        }
      }

      bool included = false;

      foreach (IInstruction instruction in myGraph.Instructions)
      {
        if (instruction == myFirstInstruction)
          included = true;
        if (included)
          instructions.Add(instruction);
        if (instruction == myLastInstruction)
          break;
      }

      AnalyzerVisitor visitor = new AnalyzerVisitor(myGraph, myStatementsRange);
      visitor.Visit();
      myInputVariables = visitor.InputVariables;
      myOutputVariables = visitor.OutputVariables;

      // A jump in the set whose label lies outside the set is an exit point. A jump from outside
      // the set to a label inside it means the range can be entered other than at its start.
      foreach (IInstruction instruction in myGraph.Instructions)
      {
        if (instructions.Contains(instruction))
        {
          if (instruction is IJumpInstruction)
          {
            if (!(instructions.Contains(((IJumpInstruction) instruction).Label)))
            {
              myExitPoints.Add(instruction);
            }
          }
        }
        else
        {
          if (instruction is IJumpInstruction)
          {
            if ((instructions.Contains(((IJumpInstruction) instruction).Label)))
            {
              myHasExtraEntryPoint = true;
            }
          }
        }
      }
    }

    public bool HasExtraEntryPoints()
    {
      return myHasExtraEntryPoint;
    }

    public IVariable[] InputVariables()
    {
      return myInputVariables;
    }

    public IVariable[] OutputVariables()
    {
      return myOutputVariables;
    }

    public IInstruction[] ExitPoints()
    {
      return (IInstruction[]) myExitPoints.ToArray(typeof (IInstruction));
    }

    public IGraph ControlFlowGraph()
    {
      return myGraph;
    }
  }
}
