/*
 * Exposes the current tree selection as an array of node contexts.
 */
using JetBrains.MelbeTra.ActionManagement;
using JetBrains.MelbeTra.UI.AbstractTreeBuilder;

namespace JetBrains.MelbeTra.SolutionExplorer
{
  public interface ISolutionExplorerContext
  {
    SolutionExplorerNodeContext[] Selection { get; }
  }
}
