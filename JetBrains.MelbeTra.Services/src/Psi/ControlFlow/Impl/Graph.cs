/*
 * Runs the builder once, at construction time, and keeps the instructions and the pre-return,
 * return and throw exit labels that the builder exposes right after building. One constructor
 * builds from a function declaration. The other builds from a code block and passes an empty array
 * for the builder's second argument. Entry is the first instruction, or null when nothing was
 * built.
 */
using System.IO;

namespace JetBrains.MelbeTra.Psi.ControlFlow.Impl
{
  internal class Graph : IGraph
  {
    private IInstruction[] myInstructions;
    private ILabelInstruction myPreReturnInstruction;
    private ILabelInstruction myReturnExit;
    private ILabelInstruction myThrowExit;

    internal Graph(IFunctionDeclaration declaration, IControlFlowBuilder builder)
    {
      builder.BuildByFunctionDeclaration(declaration);
      myInstructions = builder.Instructions;
      myPreReturnInstruction = builder.PreReturnInstruction;
      myReturnExit = builder.ReturnExit;
      myThrowExit = builder.ThrowExit;
    }

    internal Graph(IBlock codeBlock, IControlFlowBuilder builder)
    {
      builder.BuildByCodeBlock(codeBlock, new IInstruction[] {});
      myInstructions = builder.Instructions;
      myPreReturnInstruction = builder.PreReturnInstruction;
      myReturnExit = builder.ReturnExit;
      myThrowExit = builder.ThrowExit;
    }

    public void dump(TextWriter writer)
    {
      // Each element is cast to Instruction, so every instruction in the graph must derive from
      // that class for the dump to work.
      foreach (Instruction i in myInstructions)
        writer.WriteLine(i.ToString());      
    }

    public IInstruction Entry
    {
      get
      {
        if (myInstructions.Length > 0) return myInstructions[0];
        return null;
      }
    }

    public IInstruction[] Instructions
    {
      get
      {
        return myInstructions;
      }
    }

    public ILabelInstruction PreReturnInstruction
    {
      get { return myPreReturnInstruction; }
    }

    public ILabelInstruction ReturnExit
    {
      get { return myReturnExit; }
    }

    public ILabelInstruction ThrowExit
    {
      get { return myThrowExit; }
    }
  }
}
