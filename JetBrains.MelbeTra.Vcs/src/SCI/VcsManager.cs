/*
 * Per-solution abstract manager that maps project items to providers and acts as a change
 * provider. Execute takes the processor from GetChangeProcessor and runs its steps in a fixed
 * order. First comes the fast step, then each computed change unit against one shared scratch
 * table. The finishing step comes last, and its result is returned.
 */
using JetBrains.MelbeTra.Component;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.ProjectModel;

namespace JetBrains.MelbeTra.Vcs.SCI
{
  [SolutionComponentInterface(ProgramConfigurations.UI_FEATURES)]
  public abstract class VcsManager : IComplexChangeProvider
  {
    public static VcsManager GetInstance(ISolution solution)
    {
      return (VcsManager) solution.GetComponent(typeof(VcsManager));
    }

    public abstract IVcsProvider GetProvider(IProjectItem projectItem);
    public abstract IChangeProcessor GetChangeProcessor();
    public IChangeProvider ChangeProvider { get { return this; } }

    /// <summary>
    /// The change manager's call: the change processor's steps, one after another.
    /// </summary>
    public IChange Execute(IChangeMap changeMap)
    {
      IChangeProcessor processor = GetChangeProcessor();
      int timeEstimate;
      // The fast step's result and its time estimate are both discarded here.
      processor.ExecuteFast(changeMap, out timeEstimate);
      // One table is shared by every change unit of this run, so earlier units can leave data for
      // later ones.
      System.Collections.Hashtable temporaryData = new System.Collections.Hashtable();
      foreach (IChangeUnit changeUnit in processor.ComputeChangeUnits(changeMap))
        processor.ProcessChangeUnit(changeUnit, temporaryData);
      return processor.FinishProcessingChanges(changeMap);
    }
  }
}
