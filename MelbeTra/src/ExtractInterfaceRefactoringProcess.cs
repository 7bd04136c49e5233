/*
 * Extracts an interface from a class or interface declared in source. Initialize shows a dialog
 * and builds an ExtractInterfaceRefactoring from the selected members, the selected interfaces and
 * the new interface name. GetDocumentsToModify and Execute call that object directly, with no
 * progress window or read lock in this class. No conflict searcher is supplied.
 */
using System.Windows.Forms;

using JetBrains.MelbeTra.Actions;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.UI;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Services.Refactoring;
using JetBrains.MelbeTra.Services.Refactoring.ExtractInterface;
using JetBrains.MelbeTra.Services.Refactoring.Conflicts;

using MelbeTra.actionsUI;

using Resources=JetBrains.MelbeTra.Resources;

namespace MelbeTra {
  public class ExtractInterfaceRefactoringProcess : RefactoringProcess {
    private ExtractInterfaceRefactoring myRefactoring;

    public override bool IsAvailable(IDataContext context) {
      ITypeElement typeElement = DataContextUtil.GetContainingTypeElement(context);
      // Null, compiled, and any type element that is neither a class nor an interface are
      // rejected.
      return typeElement != null && (typeElement is IClass || typeElement is IInterface) && !(typeElement is ICompiledElement);
    }
    public override bool Initialize(IDataContext context) {
      Logger.Assert(context != null, "context != null");
      ITypeElement typeElement = DataContextUtil.GetContainingTypeElement(context);

      ExtractInterfaceDialog dialog = new ExtractInterfaceDialog(typeElement);

      if (dialog.ShowDialog(UIManager.Instance.GetMainWindow()) == DialogResult.OK) {
        // The dialog's selected members, selected interfaces and interface name are fixed into the
        // refactoring here.
        myRefactoring = new ExtractInterfaceRefactoring(typeElement,
          dialog.SelectedMembers, dialog.SelectedInterfaces, dialog.InterfaceName);
        return true;
      }
      // On cancel, myRefactoring stays null and both later asserts would fail.
      return false;
    }

    public override IConflictSearcher GetConflictSearcher() {
      return null;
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
      get{return Resources.ResourcesMessages.GetActionExtractInterface();}
    }
  }
}
