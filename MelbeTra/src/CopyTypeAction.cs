/*
 * Menu action for copying a type. Availability and execution each build a new
 * CopyTypeRefactoringProcess and pass it, with the context, to the shared RefactoringProcessor.
 * The action keeps no state, so a process is never reused across invocations.
 */
using System;
using System.Windows.Forms;

using JetBrains.MelbeTra.Actions;
using JetBrains.MelbeTra.Services.Refactoring;
using Action = JetBrains.MelbeTra.Actions.Action;
using Resources = JetBrains.MelbeTra.Resources;

namespace MelbeTra {
  public class CopyTypeAction : Action {
    public override string Description{
      get{return Resources.ResourcesMessages.GetActionCopyType();}
    }
    public override void Execute(IDataContext invocationContext) {
      RefactoringProcess refactoring = new CopyTypeRefactoringProcess();
      RefactoringProcessor.Instance.ExecuteRefactoring(refactoring, invocationContext);
    }
    public override bool IsAvailable(IDataContext context) {
      RefactoringProcess refactoring = new CopyTypeRefactoringProcess();
      return RefactoringProcessor.Instance.IsAvailable(refactoring,context);
    }
  }
}
