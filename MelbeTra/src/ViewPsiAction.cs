/*
 * Renders the syntax tree of the project item chosen in the current context as text and shows it
 * as a debug message; the action is offered only when such an item is present.
 */
using System;

using JetBrains.MelbeTra.Actions;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Impl;
using Action = JetBrains.MelbeTra.Actions.Action;


namespace MelbeTra
{
  internal class ViewPsiAction : Action
  {
    public override string Description
    {
      get { return "Show PSI structure for current project file"; }
    }

    public override bool IsAvailable(IDataContext context)
    {
      // A value that is not a project item makes the cast throw rather than hiding the action.
      return (IProjectItem)context.GetData("projectItem") != null;
    }

    public override void Execute(IDataContext invocationContext)
    {
        IProjectItem projectItem = (IProjectItem)invocationContext.GetData("projectItem");
        // A missing item makes the invocation do nothing.
        if (projectItem != null)
        {
            // Commits pending edits first so the dumped tree matches the current text.
            PsiManager.GetInstance(projectItem.GetSolution()).Commit(projectItem);
            IFile file = PsiManager.GetInstance(projectItem.GetSolution()).GetPsiFile(projectItem);
            // Items without a syntax tree show nothing.
            if (file == null) return;
            ITreeNode node = file.ToTreeNode();
            NantBuildManager.DisplayDebugMessage(DebugUtil.PsiToString(node));
        }
    }
  }
}
