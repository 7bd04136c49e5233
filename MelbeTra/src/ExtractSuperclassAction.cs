/*
 * Menu action for extracting a superclass. Availability and execution each create a new
 * ExtractSuperclassRefactoringProcess and hand it, with the invocation context, to the shared
 * RefactoringProcessor, which performs the check or the full refactoring run.
 */
using System;
using System.Windows.Forms;

using Resources = JetBrains.MelbeTra.Resources;
using JetBrains.MelbeTra.Actions;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Services.Refactoring;
using Action = JetBrains.MelbeTra.Actions.Action;

namespace MelbeTra {
  public class ExtractSuperclassAction : Action {
    public override string Description{
      get{return Resources.ResourcesMessages.GetActionExtractSuperclass();}
    }
    public override void Execute(IDataContext invocationContext) {
      RefactoringProcess refactoring = new ExtractSuperclassRefactoringProcess();
      RefactoringProcessor.Instance.ExecuteRefactoring(refactoring, invocationContext);
    }
    public override bool IsAvailable(IDataContext context) {
      RefactoringProcess refactoring = new ExtractSuperclassRefactoringProcess();
      return RefactoringProcessor.Instance.IsAvailable(refactoring,context);
    }
  }
}
