/*
 * Menu action for encapsulating a field. Availability and execution each create a new
 * EncapsulateFieldRefactoringProcess and pass it, with the context, to the shared
 * RefactoringProcessor. The action itself holds no state between invocations.
 */
using System;
using System.Windows.Forms;

using JetBrains.MelbeTra.Actions;
using JetBrains.MelbeTra.Services.Refactoring;
using Action = JetBrains.MelbeTra.Actions.Action;
using Resources = JetBrains.MelbeTra.Resources;

namespace MelbeTra {
  public class EncapsulateFieldAction : Action {
    public override string Description{
      get{return Resources.ResourcesMessages.GetActionEncapsulateField();}
    }
    public override bool IsAvailable(IDataContext context) {
      RefactoringProcess refactoring = new EncapsulateFieldRefactoringProcess();
      return RefactoringProcessor.Instance.IsAvailable(refactoring,context);
    }
    public override void Execute(IDataContext invocationContext) {
      RefactoringProcess refactoring = new EncapsulateFieldRefactoringProcess();
      RefactoringProcessor.Instance.ExecuteRefactoring(refactoring, invocationContext);
    }
  }
}
