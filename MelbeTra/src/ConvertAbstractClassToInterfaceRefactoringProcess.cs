/*
 * Drives the conversion of an abstract class into an interface through the RefactoringProcess
 * steps. IsAvailable checks the context, Initialize builds the refactoring object, and each later
 * step passes its work on to that object. GetConflictSearcher, GetDocumentsToModify and Execute
 * each assert that Initialize has run. Each reference search runs as a non-cancelable task in a
 * progress window while the read lock is held, and Execute applies the change only after its
 * search returns.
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
  public class ConvertAbstractClassToInterfaceRefactoringProcess : RefactoringProcess {
    /// <summary>
    /// Set by Initialize and used by every later step; it is null until Initialize runs.
    /// </summary>
    private AbstractClassToInterfaceRefactoring myRefactoring;
    public override string PresentableName{
      get{return Resources.ResourcesMessages.GetActionConvertAbstractClassToInterface();}
    }
    public override bool IsAvailable(IDataContext context) {
      ITypeElement declaredElement = DataContextUtil.GetContainingTypeElement(context);
      // Only abstract classes declared in source qualify; compiled elements and every other type
      // kind are rejected.
      return declaredElement is IClass
        && !(declaredElement is ICompiledElement)
        && ((IClass)declaredElement).IsAbstract;
    }
    public override bool Initialize(IDataContext context) {
      // The cast relies on IsAvailable having accepted the same context. No dialog is shown here,
      // so Initialize always returns true.
      IClass clazz = (IClass)DataContextUtil.GetContainingTypeElement(context);
      myRefactoring = new AbstractClassToInterfaceRefactoring(clazz);
      return true;
    }
    public override IConflictSearcher GetConflictSearcher() {
      Logger.Assert(myRefactoring != null, "myRefactoring != null");
      return myRefactoring.GetConflictSearcher();
    }
    public override IDocument[] GetDocumentsToModify() {
      Logger.Assert(myRefactoring != null, "myRefactoring != null");

      using(ProgressWindow progressWindow = new ProgressWindow(true)) {
        // The progress window runs the private overload as a task and hands back its object
        // result, which is cast back to a document array.
        return (IDocument[])progressWindow.ExecuteTaskNonCancelable(new TaskWithProgress(this.GetDocumentsToModify),
          Resources.ResourcesMessages.GetSearchingReferences());
      }
    }

    private object GetDocumentsToModify(IProgressIndicator progress) {
      // The read lock stays held for the whole document search and is released when the using
      // block ends.
      using(ReadLockCookie.Create()) {
        return myRefactoring.GetDocuments(progress);
      }
    }

    public override bool HandleContextChange() {
      return false;
    }
    public override void Execute() {
      Logger.Assert(myRefactoring != null, "myRefactoring != null");

      using(ProgressWindow progressWindow = new ProgressWindow(true)) {
        progressWindow.ExecuteTaskNonCancelable(new TaskWithProgress(this.SearchReferences),
          Resources.ResourcesMessages.GetActionEncapsulateField());
      }

      // This runs after the progress window has been disposed, so the change is applied only once
      // the reference search has returned.
      myRefactoring.Execute();
    }

    private object SearchReferences(IProgressIndicator progress) {
      using(ReadLockCookie.Create()) {
        myRefactoring.SearchReferences(progress);
      }
      // Null only satisfies the task delegate's return type; Execute ignores the result.
      return null;
    }
  }
}
