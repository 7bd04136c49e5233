/*
 * Menu action for converting an interface into an abstract class. Both the availability check and
 * execution create a new ConvertInterfaceToAbstractClassRefactoringProcess and hand it, together
 * with the context, to the shared RefactoringProcessor. The action keeps no state, so every
 * invocation starts with an uninitialized process.
 */
using System;
using System.Windows.Forms;

using JetBrains.MelbeTra.Actions;
using JetBrains.MelbeTra.Services.Refactoring;
using Action = JetBrains.MelbeTra.Actions.Action;
using Resources = JetBrains.MelbeTra.Resources;

namespace MelbeTra {
  public class ConvertInterfaceToAbstractClassAction : Action {
    public override string Description{
      get{return Resources.ResourcesMessages.GetActionConvertInterfaceToAbstractClass();}
    }
    public override bool IsAvailable(IDataContext context) {
      RefactoringProcess refactoring = new ConvertInterfaceToAbstractClassRefactoringProcess();
      return RefactoringProcessor.Instance.IsAvailable(refactoring, context);
    }
    public override void Execute(IDataContext invocationContext) {
      RefactoringProcess refactoring = new ConvertInterfaceToAbstractClassRefactoringProcess();
      RefactoringProcessor.Instance.ExecuteRefactoring(refactoring, invocationContext);
    }
  }
}
