using System.Collections.Generic;
using JetBrains.MelbeTra.ActionManagement;
using JetBrains.MelbeTra.ProjectModel;

namespace JetBrains.MelbeTra.UnitTestSupport.UI
{
  /// <summary>
  /// The base of the unit test runner's actions: they are available when projects are selected, and
  /// run on the selected projects (a selected file or folder stands for its project).
  /// </summary>
  public class UnitTestRunnerActionBase
  {
    public virtual bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      return GetProjects(context).Length > 0;
    }

    protected IProject[] GetProjects(IDataContext context)
    {
      List<IProject> projects = new List<IProject>();
      IProjectModelElement[] elements = context.GetData(DataConstants.PROJECT_MODEL_ELEMENTS);
      if (elements != null)
      {
        foreach (IProjectModelElement element in elements)
        {
          IProjectElement projectElement = element as IProjectElement;
          IProject project = projectElement == null ? null : projectElement.GetProject();
          if (project != null && !projects.Contains(project))
            projects.Add(project);
        }
      }
      return projects.ToArray();
    }
  }
}
