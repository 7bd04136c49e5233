/*
 * Base types for control-flow instructions: each instruction reports whether it maps to source
 * code and which elements it maps to. SimpleInstruction adds a single settable successor, Next,
 * which stays null until linked.
 */
namespace JetBrains.MelbeTra.Psi.ControlFlow.Impl
{
  internal abstract class Instruction: IInstruction
  {
    public abstract bool CorrespondsToCodeElement
    {
      get;
    }

    public abstract IElement[] CodeElements
    {
      get;
    }
  }

  internal abstract class SimpleInstruction : Instruction, ISimpleInstruction
  {
    public IInstruction Next
    {
      set { myNextInstruction = value; }
      get { return myNextInstruction; }
    }

    protected IInstruction myNextInstruction = null;
    
  }
}
