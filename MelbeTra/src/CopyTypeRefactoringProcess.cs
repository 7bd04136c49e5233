/*
 * Copies a type under a namespace and name entered in a dialog. IsAvailable accepts any type with
 * exactly one declaration, Initialize builds a CopyTypeRefactoring from the dialog input, and
 * Execute runs it. No conflict searcher and an empty document list are reported, so the processor
 * receives nothing to check or lock for those steps.
 */
using System.Windows.Forms;

using JetBrains.MelbeTra.Actions;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.UI;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Services.Refactoring;
using JetBrains.MelbeTra.Services.Refactoring.Conflicts;
using JetBrains.MelbeTra.Services.Refactoring.CopyType;

using Resources=JetBrains.MelbeTra.Resources;

namespace MelbeTra {
  public class CopyTypeRefactoringProcess : RefactoringProcess {
    private CopyTypeRefactoring myRefactoring;
    public override string PresentableName{
      get{return Resources.ResourcesMessages.GetActionCopyType();}
    }
    public override bool IsAvailable(IDataContext context) {
      ITypeElement declaredElement = DataContextUtil.GetContainingTypeElement(context);
      // Requiring exactly one declaration rejects types that have no declarations and types split
      // over several declarations, such as partial classes; Initialize indexes the declarations at
      // 0.
      return declaredElement != null && declaredElement.GetDeclarations().Length == 1;
    }

    public override bool Initialize(IDataContext context) {
      ITypeElement declaredElement = DataContextUtil.GetContainingTypeElement(context);
      IProject project = declaredElement.GetDeclarations()[0].GetContainingFile().ProjectItem.GetProject();
      Logger.Assert(project != null, "project != null");

      using(CopyTypeDialog dialog = new CopyTypeDialog(declaredElement)) {
        // The dialog starts with the type's current short name and, when the type has a containing
        // namespace, its qualified name; a null namespace leaves the dialog's own default.
        dialog.TypeName = declaredElement.ShortName;
        INamespace ns = declaredElement.GetContainingNamespace();
        if (ns != null) {
          dialog.NamespaceName = ns.QualifiedName;
        }
        if (dialog.ShowDialog(UIManager.Instance.GetMainWindow()) == DialogResult.OK) {
        // The target full name is built from whatever namespace and type name are in the dialog
        // when the user presses OK.
        myRefactoring = new CopyTypeRefactoring(declaredElement,
          StringUtil.MakeFQName(dialog.NamespaceName, dialog.TypeName));
        return true;
        }
      }
      // Reached on cancel; myRefactoring stays null, so Execute's assert would fail if it were
      // called.
      return false;
    }
    public override IConflictSearcher GetConflictSearcher() {
      return null;
    }
    public override IDocument[] GetDocumentsToModify() {
      IDocument[] documents = new IDocument[0];
      return documents;
    }
    public override bool HandleContextChange() {
      return false;
    }
    public override void Execute() {
      Logger.Assert(myRefactoring != null, "myRefactoring != null");
      myRefactoring.Execute();
    }
  }
}
