/*
 * Factory that builds a VCS provider bound to a given solution.
 */
using JetBrains.MelbeTra.ProjectModel;

namespace JetBrains.MelbeTra.Vcs.SCI
{
  public interface IVcsFactory
  {
    IVcsProvider CreateProvider(ISolution solution);
  }
}
