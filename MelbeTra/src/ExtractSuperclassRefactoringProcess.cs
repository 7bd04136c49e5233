/*
 * Extracts a superclass from a class declared in source. Initialize creates an
 * ExtractSuperclassModel with an empty name and passes it to the dialog. On OK, it wraps that same
 * model in an ExtractSuperclassRefactoring. Conflict search, document collection and Execute all
 * use that object and assert that it exists.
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
using JetBrains.MelbeTra.Services.Refactoring.ExtractSuperclass;

using Resources=JetBrains.MelbeTra.Resources;

namespace MelbeTra {
  public class ExtractSuperclassRefactoringProcess : RefactoringProcess {
    private ExtractSuperclassRefactoring myRefactoring;
    public override bool IsAvailable(IDataContext context) {
      IClass clazz = DataContextUtil.GetContainingTypeElement(context) as IClass;
      // The as-cast gives null for interfaces and other type kinds, so only non-compiled classes
      // pass.
      return clazz != null && !(clazz is ICompiledElement);
    }
    public override bool Initialize(IDataContext context) {
      Logger.Assert(context != null, "context != null");
      IClass clazz = (IClass)DataContextUtil.GetContainingTypeElement(context);
      // The same model object goes to both the dialog and the refactoring, so any values the
      // dialog stores in it carry over.
      ExtractSuperclassModel model = new ExtractSuperclassModel(clazz, "");
      ExtractSuperclassDialog dialog = new ExtractSuperclassDialog(model);
      if (dialog.ShowDialog(UIManager.Instance.GetMainWindow()) == DialogResult.OK) {
        myRefactoring = new ExtractSuperclassRefactoring(model);
        return true;
      }
      // On cancel, myRefactoring stays null.
      return false;
    }
    public override IConflictSearcher GetConflictSearcher() {
      Logger.Assert(myRefactoring != null, "myRefactoring != null");
      return myRefactoring.GetConflictSearcher();
    }
    public override IDocument[] GetDocumentsToModify() {
      Logger.Assert(myRefactoring != null, "myRefactoring != null");
      return myRefactoring.GetDocuments();
    }
    public override bool HandleContextChange() {
      return false;
    }
    public override void Execute() {
      Logger.Assert(myRefactoring != null, "myRefactoring != null");
      myRefactoring.Execute();
    }
    public override string PresentableName{
      get{return Resources.ResourcesMessages.GetActionExtractSuperclass();}
    }
  }
}
