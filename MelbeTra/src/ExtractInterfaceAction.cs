/*
 * Menu action for extracting an interface. Availability and execution each build a new
 * ExtractInterfaceRefactoringProcess and hand it, with the context, to the shared
 * RefactoringProcessor. The process does the real work; the action only creates it and passes it
 * on.
 */
using System;
using System.Windows.Forms;

using JetBrains.MelbeTra.Actions;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.UI;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Services.Refactoring;
using Resources=JetBrains.MelbeTra.Resources;
using JetBrains.MelbeTra.Psi;
using Action = JetBrains.MelbeTra.Actions.Action;

namespace MelbeTra {
  public class ExtractInterfaceAction : Action {
    public override string Description{
      get{return Resources.ResourcesMessages.GetActionExtractInterface();}
    }
    public override void Execute(IDataContext invocationContext) {
      RefactoringProcess refactoring = new ExtractInterfaceRefactoringProcess();
      RefactoringProcessor.Instance.ExecuteRefactoring(refactoring, invocationContext);
    }
    public override bool IsAvailable(IDataContext context) {
      RefactoringProcess refactoring = new ExtractInterfaceRefactoringProcess();
      return RefactoringProcessor.Instance.IsAvailable(refactoring, context);
    }
  }
}
