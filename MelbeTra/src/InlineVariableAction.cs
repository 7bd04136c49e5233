/*
 * Provides the inline-variable command for local variables and local constants. The action creates
 * a new process and delegates both the availability check and the run to RefactoringProcessor. The
 * process validates the variable and builds the refactoring in Initialize, and it shows any
 * RefactoringException as a message box. It offers no conflict searcher and takes its document
 * list from the refactoring.
 */
using System.Windows.Forms;

using JetBrains.MelbeTra.Actions;
using JetBrains.MelbeTra.UI;
using JetBrains.MelbeTra.Services.Refactoring;
using JetBrains.MelbeTra.Services.Refactoring.Conflicts;
using JetBrains.MelbeTra.Services.Refactoring.Inline;
using JetBrains.MelbeTra.Editor;
using Psi = JetBrains.MelbeTra.Psi;

using JetBrains.MelbeTra.Resources;

namespace MelbeTra
{
  public class InlineVariableAction : Action
  {
    public InlineVariableAction() { }

    public override string Description
    {
      get 
      {
        return ResourcesMessages.GetInlineVariableRefactoring();
      }
    }

    public override bool IsAvailable(IDataContext context)
    {
      RefactoringProcess refactoring = new InlineVariableRefactoringProcess();
      return RefactoringProcessor.Instance.IsAvailable(refactoring, context);
    }

    public override void Execute(IDataContext invocationContext)
    {
      RefactoringProcess refactoring = new InlineVariableRefactoringProcess();
      RefactoringProcessor.Instance.ExecuteRefactoring(refactoring, invocationContext);
    }
  }

  public class InlineVariableRefactoringProcess : RefactoringProcess
  {
    private InlineVariableRefactoring myRefactoring;
    public InlineVariableRefactoringProcess() { }

    public override bool IsAvailable(IDataContext context)
    {
      Psi.IDeclaredElement declaration = (Psi.IDeclaredElement)context.GetData("psiDeclaredElement");
      // Only local variables and local constants qualify; a null or any other element returns
      // false.
      if (declaration is Psi.ILocalVariable || declaration is Psi.ILocalConstant)
        return true;
      
      return false;
    }

    public override bool Initialize(IDataContext context)
    {
      myRefactoring = null;

      // The cast to IVariable relies on IsAvailable having accepted only a local variable or a
      // local constant.
      Psi.IVariable variable = (Psi.IVariable)context.GetData("psiDeclaredElement");
      try
      {
        // CheckVariable runs before construction; if it throws, myRefactoring stays null and
        // Initialize returns false after showing the message.
        InlineVariableRefactoring.CheckVariable(variable);
        myRefactoring = new InlineVariableRefactoring(variable);
        return true;
      }
      catch (RefactoringException refactoringException)
      {
        WindowUtil.ShowMessageBox(refactoringException.Message, "Inline Variable", MessageBoxButtons.OK, MessageBoxIcon.Hand);
        return false;
      }
    }

    public override IConflictSearcher GetConflictSearcher()
    {
      // Returning null means this refactoring runs no conflict search.
      return null;
    }

    public override IDocument[] GetDocumentsToModify()
    {
      return myRefactoring.GetDocuments();
    }

    public override bool HandleContextChange()
    {
      return false;
    }

    public override void Execute()
    {
      // Relies on Initialize having returned true, because only then is myRefactoring set.
      myRefactoring.Execute();
    }

    public override string PresentableName
    {
      get { return ResourcesMessages.GetInlineVariableRefactoring(); }
    }
  }
}
