/*
 * Drives the "Vcs.Commit" action. It is enabled only when an open solution has a project whose VCS
 * provider is not the null provider, and running it shows the commit dialog for the solution taken
 * from the data context.
 */
using JetBrains.MelbeTra.ActionManagement;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.UI;
using JetBrains.MelbeTra.Vcs.SCI;


namespace JetBrains.MelbeTra.Vcs.Commit
{
  [ActionHandler("Vcs.Commit")]
  internal class CommitAction : IActionHandler
  {
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      ISolution solution = context.GetData(DataConstants.SOLUTION);
      if (solution == null)
      {
        return false;
      }

      bool supported = false;
      VcsManager vcsManager = VcsManager.GetInstance(solution);
      // The loop stops at the first project with a real provider. A solution with no projects
      // leaves the action disabled.
      foreach (IProject project in solution.GetAllProjects())
      {
        if (vcsManager.GetProvider(project) != NullVcsProvider.Instance)
        {
          supported = true;
          break;
        }
      }

      return supported;
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      ISolution solution = context.GetData(DataConstants.SOLUTION);

      WindowUtil.ShowDialog(new VisualCommit(solution));
    }
  }
}
