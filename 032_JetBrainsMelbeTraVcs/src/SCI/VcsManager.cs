using JetBrains.MelbeTra.Component;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.ProjectModel;

namespace JetBrains.MelbeTra.Vcs.SCI
{
  [SolutionComponentInterface(ProgramConfigurations.UI_FEATURES)]
  public abstract class VcsManager : IComplexChangeProvider
  {
    /// <summary>
    /// The per-solution instance, resolved from the solution's components.
    /// </summary>
    public static VcsManager GetInstance(ISolution solution)
    {
      return (VcsManager) solution.GetComponent(typeof(VcsManager));
    }

    public abstract IVcsProvider GetProvider(IProjectItem projectItem);
    public abstract IChangeProcessor GetChangeProcessor();
    /// <summary>
    /// The manager acts as its own change provider.
    /// </summary>
    public IChangeProvider ChangeProvider { get { return this; } }
  }
}
