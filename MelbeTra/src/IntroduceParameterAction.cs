/*
 * Exposes the introduce-parameter command: it reports its description from resources and, for each
 * availability check and each run, creates a new IntroduceParameterRefactoringProcess and passes
 * it to RefactoringProcessor.
 */
using JetBrains.MelbeTra.Actions;
using JetBrains.MelbeTra.Services.Refactoring;
using JetBrains.MelbeTra.Services.Refactoring.Conflicts;
using JetBrains.MelbeTra.Services.Refactoring.IntroduceParameter;
using JetBrains.MelbeTra.Util;

using Psi = JetBrains.MelbeTra.Psi;

using JetBrains.MelbeTra.Resources;
using System.Windows.Forms;

namespace MelbeTra
{
  public class IntroduceParameterAction : Action
  {
    public override string Description
    {
      get
      {
        return ResourcesMessages.GetIntroduceParameterAction();
      }
    }
    public override bool IsAvailable(IDataContext context)
    {
      // A new process is created for every check, so availability never depends on state left by
      // an earlier run.
      RefactoringProcess refactoring = new IntroduceParameterRefactoringProcess();
      return RefactoringProcessor.Instance.IsAvailable(refactoring, context);
    }

    public override void Execute(IDataContext invocationContext)
    {
      RefactoringProcess refactoring = new IntroduceParameterRefactoringProcess();
      RefactoringProcessor.Instance.ExecuteRefactoring(refactoring, invocationContext);
    }
  }

}
