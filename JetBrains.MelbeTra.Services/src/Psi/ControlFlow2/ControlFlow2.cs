using System.Collections;

namespace JetBrains.MelbeTra.Psi.ControlFlow2
{
  /// <summary>
  /// An edge of a control-flow graph.
  /// </summary>
  public interface IControlFlowRib
  {
  }

  /// <summary>
  /// A node of a control-flow graph: Entries are the ribs coming in from outside it, Exits the ribs
  /// going out of it.
  /// </summary>
  public interface IControlFlowElement
  {
    IList Entries { get; }
    IList Exits { get; }
  }
}

namespace JetBrains.MelbeTra.Psi.ControlFlow2.CSharp
{
  /// <summary>
  /// Why control leaves along a rib: a jump (return, throw, goto), a break out of a loop, a
  /// continue, a jump to the end or to another label of the enclosing switch (ELEMENT_EXIT: break
  /// and goto case), the end of the function reached by falling off its body (END); any other flow
  /// is Normal.
  /// </summary>
  public enum CSharpControlFlowRibType
  {
    Normal,
    JUMP,
    BREAK,
    CONTINUE,
    ELEMENT_EXIT,
    END
  }

  public interface ICSharpControlFlowElement : IControlFlowElement
  {
    /// <summary>
    /// The code the node evaluates (an expression, a jump statement, a label); null for the nodes
    /// that only join or split the flow.
    /// </summary>
    IElement SourceElement { get; }
  }

  /// <summary>
  /// A statement as a whole: its entries and exits are the ribs that cross its border.
  /// </summary>
  public interface ICSharpControlFlowStatement : ICSharpControlFlowElement
  {
    IStatement Statement { get; }
  }

  public interface ICSharpControlFlowRib : IControlFlowRib
  {
    ICSharpControlFlowElement Source { get; }
    ICSharpControlFlowElement Target { get; }
    IElement SourceElement { get; }
    CSharpControlFlowRibType Type { get; }
  }

  public interface ICSharpControlFlowGraf
  {
    /// <summary>
    /// Every node, and every statement of the function that the flow passes through.
    /// </summary>
    ICollection AllElements { get; }
  }
}
