/*
 * Converts an interface declared in source into an abstract class through the RefactoringProcess
 * steps. Initialize wraps the interface in an InterfaceToAbstractClassRefactoring that every later
 * step uses, so it must run first. Conflict search, document collection and the reference search
 * in Execute each run as a non-cancelable task in a progress window. The read lock is held while
 * the refactoring reads code, and Execute applies the change only after the reference search has
 * returned.
 */
using System.Windows.Forms;

using JetBrains.MelbeTra.Actions;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Services.Refactoring;
using JetBrains.MelbeTra.Services.Refactoring.Conflicts;
using JetBrains.MelbeTra.Services.Refactoring.Convert.InterfaceToAbstractClass;
using JetBrains.MelbeTra.Progress;

using Resources=JetBrains.MelbeTra.Resources;

namespace MelbeTra {
  public class ConvertInterfaceToAbstractClassRefactoringProcess : RefactoringProcess {
    private InterfaceToAbstractClassRefactoring myRefactoring;
    public override string PresentableName{
      get{return Resources.ResourcesMessages.GetActionConvertInterfaceToAbstractClass();}
    }
    public override bool IsAvailable(IDataContext context) {
      ITypeElement declaredElement = DataContextUtil.GetContainingTypeElement(context);
      // Any interface declared in source qualifies; no further property of the interface is
      // checked.
      return declaredElement is IInterface
        && !(declaredElement is ICompiledElement);
    }
    public override bool Initialize(IDataContext context) {
      // No dialog is shown, so once IsAvailable has accepted the context, Initialize always
      // returns true.
      IInterface @interface = (IInterface)DataContextUtil.GetContainingTypeElement(context);
      myRefactoring = new InterfaceToAbstractClassRefactoring(@interface);
      return true;
    }
    public override IConflictSearcher GetConflictSearcher() {
      Logger.Assert(myRefactoring != null, "myRefactoring != null");
      using(ProgressWindow progressWindow = new ProgressWindow(true)) {
      // Conflict search here takes a progress indicator, so it runs as a progress task; the object
      // result is cast back to IConflictSearcher.
      return (IConflictSearcher)progressWindow.ExecuteTaskNonCancelable(new TaskWithProgress(this.GetConflictSearcher), Resources.ResourcesMessages.GetSearchingReferences());
      }
    }

    private object GetConflictSearcher(IProgressIndicator progressIndicator) {
      // The read lock covers only the conflict search and is released when the using block ends,
      // before the progress window returns.
      using(ReadLockCookie.Create()) {
        return myRefactoring.GetConflictSearcher(progressIndicator);
      }
    }

    public override IDocument[] GetDocumentsToModify() {
      Logger.Assert(myRefactoring != null, "myRefactoring != null");

      using(ProgressWindow progressWindow = new ProgressWindow(true)) {
        return (IDocument[])progressWindow.ExecuteTaskNonCancelable(new TaskWithProgress(this.GetDocumentsToModify),
          Resources.ResourcesMessages.GetSearchingReferences());
      }
    }

    private object GetDocumentsToModify (IProgressIndicator progress) {
      using(ReadLockCookie.Create()) {
        // Runs inside the progress task; the returned array becomes the task result that the
        // public overload casts.
        return myRefactoring.GetDocuments(progress);
      }
    }
    public override bool HandleContextChange() {
      return false;
    }
    public override void Execute() {
      Logger.Assert(myRefactoring!=null, "myRefactoring != null");

      using(ProgressWindow progressWindow = new ProgressWindow(true)) {
        progressWindow.ExecuteTaskNonCancelable(new TaskWithProgress(this.SearchReferences),
          Resources.ResourcesMessages.GetActionEncapsulateField());
      }

      // The write happens outside any read lock held here, after SearchReferences has finished.
      myRefactoring.Execute();
    }
    private object SearchReferences(IProgressIndicator progress) {
      using(ReadLockCookie.Create()) {
        myRefactoring.SearchReferences(progress);
      }
      // Null only satisfies the TaskWithProgress return type; Execute discards the result.
      return null;
    }
  }
}
