/*
 * Builds a function declaration's control-flow graph, using an ErrorControlFlowBuilder as the
 * builder.
 */
using JetBrains.MelbeTra.Psi.ControlFlow.Impl;
using JetBrains.MelbeTra.Psi.ControlFlow.Error.Impl;

namespace JetBrains.MelbeTra.Psi.ControlFlow
{
  internal class ControlFlowUtil
  {
    public static IGraph BuildGraph(IFunctionDeclaration declaration)
    {
      ControlFlowBuilder builder = new ErrorControlFlowBuilder();
      return new Psi.ControlFlow.Impl.Graph(declaration, builder);
    }
  }
}
