using System;
using System.IO;

namespace JetBrains.MelbeTra.Psi.ControlFlow
{
  /// <summary>
  /// One node of a control-flow graph; CodeElements are the code elements it stands for.
  /// </summary>
  public interface IInstruction
  {
    bool CorrespondsToCodeElement { get; }
    IElement[] CodeElements { get; }
  }

  /// <summary>
  /// An instruction that falls through to Next; null ends the path.
  /// </summary>
  public interface ISimpleInstruction : IInstruction
  {
    IInstruction Next { get; }
  }

  /// <summary>
  /// A jump target.
  /// </summary>
  public interface ILabelInstruction : ISimpleInstruction
  {
    string Name { get; }
    IElement Element { get; }
  }

  /// <summary>
  /// An unconditional jump to Label; Calls are the graphs (finally blocks) run on the way.
  /// </summary>
  public interface IJumpInstruction : IInstruction
  {
    ILabelInstruction Label { get; }
    IGraph[] Calls { get; }
    void SetCalls(IGraph[] calls);
  }

  /// <summary>
  /// Falls through to Next or jumps to one of Labels.
  /// </summary>
  public interface IConditionalJumpInstruction : ISimpleInstruction
  {
    ILabelInstruction[] Labels { get; }
    IGraph[] Calls { get; }
    void SetCalls(IGraph[] calls);
  }

  public interface IGraph
  {
    IInstruction Entry { get; }
    IInstruction[] Instructions { get; }
    ILabelInstruction PreReturnInstruction { get; }
    ILabelInstruction ReturnExit { get; }
    ILabelInstruction ThrowExit { get; }
    void dump(TextWriter writer);
  }

  public interface IControlFlowBuilder
  {
    void BuildByFunctionDeclaration(IFunctionDeclaration declaration);
    void BuildByCodeBlock(IBlock codeBlock, IInstruction[] preReturnInstructions);
    IInstruction[] Instructions { get; }
    ILabelInstruction PreReturnInstruction { get; }
    ILabelInstruction ReturnExit { get; }
    ILabelInstruction ThrowExit { get; }
  }

  /// <summary>
  /// A statement that break (and continue) leave; disposing it ends the construction.
  /// </summary>
  public interface IControlFlowConstruction : IDisposable
  {
    ILabelInstruction FinishLabel { get; }
  }

  public interface IControlFlowLoopConstruction : IControlFlowConstruction
  {
    ILabelInstruction StartLabel { get; }
    ILabelInstruction ContinueLabel { get; }
  }

  public interface IControlFlowSwitchConstruction : IControlFlowConstruction
  {
    ILabelInstruction Label(ISwitchLabelStatement label);
  }

  /// <summary>
  /// Flags a dataflow pass keeps per variable: how it is read and written inside a statement range
  /// and after it.
  /// </summary>
  [Flags]
  internal enum VariableState
  {
    None = 0,
    MayBeAccessedInRangeBeforeAssigningInRange = 1,
    MayBeAssignedInRange = 2,
    AlwaysAssignedInRange = 4,
    MayBeAccessedAfterRangeBeforeAssigningAfterRange = 8,
    AlwaysAssignedAfterRange = 16,
    /// <summary>
    /// A variable assigned in the range and read after it before any assignment after it: its
    /// value flows out of the range.
    /// </summary>
    OutputCriterium = MayBeAssignedInRange | MayBeAccessedAfterRangeBeforeAssigningAfterRange
  }
}

namespace JetBrains.MelbeTra.Psi.ControlFlow.Error
{
  /// <summary>
  /// A read of a variable.
  /// </summary>
  internal interface IAccessInstruction : ISimpleInstruction
  {
    IElement AccessElement { get; }
    VariableInfo AccessedVariable { get; }
  }

  /// <summary>
  /// A write of a variable.
  /// </summary>
  internal interface IAssignmentInstruction : ISimpleInstruction
  {
    VariableInfo AssignedVariable { get; }
  }
}
