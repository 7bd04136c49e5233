/*
 * Replaces direct use of a field with a property. IsAvailable and Initialize read the field from
 * the context's "psiDeclaredElement" entry. Initialize shows a dialog and builds an
 * EncapsulateFieldRefactoring from its choices, which GetDocumentsToModify and Execute then use.
 * Each of those runs its reference search as a non-cancelable progress task while the read lock is
 * held, and Execute applies the change after its search completes. No conflict searcher is
 * supplied.
 */
using System.Windows.Forms;

using JetBrains.MelbeTra.Actions;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.UI;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Services.Refactoring;
using JetBrains.MelbeTra.Services.Refactoring.Conflicts;
using JetBrains.MelbeTra.Services.Refactoring.EncapsulateField;
using JetBrains.MelbeTra.Progress;

using Resources=JetBrains.MelbeTra.Resources;

namespace MelbeTra {
  public class EncapsulateFieldRefactoringProcess : RefactoringProcess {
    private EncapsulateFieldRefactoring myRefactoring;
    public override string PresentableName{
      get{return Resources.ResourcesMessages.GetActionEncapsulateField();}
    }
    public override bool IsAvailable(IDataContext context) {
      // The as-cast turns anything that is not a field into null, so the check below rejects both
      // missing context data and non-field elements.
      IDeclaredElement declaredElement = context.GetData("psiDeclaredElement") as IField;
      // Compiled fields are excluded as well.
      return declaredElement is IField && !(declaredElement is ICompiledElement);
    }
    public override bool Initialize(IDataContext context) {
      // This direct cast relies on IsAvailable having confirmed that the entry is an IField.
      IField field = (IField)context.GetData("psiDeclaredElement");

      using (EncapsulateFieldDialog encapsulateFieldDialog = new EncapsulateFieldDialog(field)) {
        if (encapsulateFieldDialog.ShowDialog(UIManager.Instance.GetMainWindow()) == DialogResult.OK) {
          // The property name, access rights, encapsulation mode, read and write options and the
          // make-private flag are all copied out of the dialog before the using block disposes it.
          myRefactoring = new EncapsulateFieldRefactoring(field, encapsulateFieldDialog.PropertyName,
            encapsulateFieldDialog.AccessRights,
            encapsulateFieldDialog.EncapsulationMode,
            encapsulateFieldDialog.EncapsualteReads,
            encapsulateFieldDialog.EncapsualteWrites,
            encapsulateFieldDialog.MakeFieldPrivate);
          return true; 
        }
      }
      // On cancel, myRefactoring is left unset and the process reports failure.
      return false;
    }
    public override IConflictSearcher GetConflictSearcher() {
      return null;
    }
    public override IDocument[] GetDocumentsToModify() {
      Logger.Assert(myRefactoring!=null, "myRefactoring != null");

      using(ProgressWindow progressWindow = new ProgressWindow(true)) {
        return (IDocument[])progressWindow.ExecuteTaskNonCancelable(new TaskWithProgress(this.GetDocumentsToModify),
          Resources.ResourcesMessages.GetSearchingReferences());
      }      
    }

    private object GetDocumentsToModify(IProgressIndicator progress) {
      using(ReadLockCookie.Create()) {
        // The returned array becomes the task result that the public overload casts back to
        // IDocument[].
        return myRefactoring.GetDocumentsToModify(progress);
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
      
      // Applied only once the reference-search task has finished and its progress window has
      // closed.
      myRefactoring.Execute();
    }
    private object SearchReferences(IProgressIndicator progress) {
      using(ReadLockCookie.Create()) {
        myRefactoring.SearchReferences(progress); 
      }
      return null;
    }
  }
}
