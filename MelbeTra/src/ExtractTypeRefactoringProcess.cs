/*
 * Extracts a new type from an existing type declaration. The type comes from the context's
 * "psiTypeMember" entry, and only its first declaration is used. IsAvailable accepts the type when
 * ExtractTypeRefactoring.CheckDeclaration raises no RefactoringException. Initialize shows a
 * dialog built around a new refactoring object and keeps that object only on OK; Execute then runs
 * it if it is present. No conflict searcher or documents are reported.
 */
using System.Windows.Forms;

using Resources = JetBrains.MelbeTra.Resources;
using JetBrains.MelbeTra.Actions;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Services.Refactoring;
using JetBrains.MelbeTra.Services.Refactoring.ExtractClass;
using JetBrains.MelbeTra.Services.Refactoring.Conflicts;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.UI;

namespace MelbeTra
{
  public class ExtractTypeRefactoringProcess : RefactoringProcess
  {
    /// <summary>
    /// Null until a dialog has been confirmed; Execute does nothing while it is null.
    /// </summary>
    ExtractTypeRefactoring myExtractTypeRefactoring;

    public ExtractTypeRefactoringProcess()
    {
    }

    ITypeDeclaration GetTypeDeclaration(IDataContext context)
    {
      // The as-cast yields null for missing or non-type data, so the method returns null.
      ITypeElement typeElement = context.GetData("psiTypeMember") as ITypeElement;

      if (typeElement != null)
        return (ITypeDeclaration)typeElement.GetDeclarations()[0];

      return null;
    }

    public override bool IsAvailable(IDataContext context)
    {
      ITypeDeclaration typeDeclaration = this.GetTypeDeclaration(context);

      if (typeDeclaration == null)
        return false;

      // CheckDeclaration signals an unsuitable declaration by throwing; a RefactoringException
      // means the refactoring is not offered, and other exceptions propagate.
      try { ExtractTypeRefactoring.CheckDeclaration(typeDeclaration); }
      catch (RefactoringException) { return false; }

      return true;
    }

    public override bool Initialize(IDataContext context)
    {
      // Cleared first, so a cancelled dialog cannot leave a refactoring from an earlier run.
      myExtractTypeRefactoring = null;

      ITypeDeclaration typeDeclaration = this.GetTypeDeclaration(context);

      if (typeDeclaration == null)
        return false;

      ExtractTypeRefactoring extractTypeRefactoring = new ExtractTypeRefactoring(typeDeclaration);

      // The dialog works on the refactoring object itself, which is kept only if the user
      // confirms.
      ExtractTypeDialog dialog = new ExtractTypeDialog(extractTypeRefactoring);

      try
      {
        // Any exception thrown while the dialog is shown is caught and reported as false.
        if (dialog.ShowDialog(UIManager.Instance.GetMainWindow()) == DialogResult.OK)
        {
          myExtractTypeRefactoring = extractTypeRefactoring;
          return true;
        }
      }
      catch { return false; }

      return false;
    }

    public override IConflictSearcher GetConflictSearcher()
    {
      return null;
    }

    public override IDocument[] GetDocumentsToModify()
    {
      IDocument[] documents = new IDocument[0];
      return documents;
    }

    public override bool HandleContextChange()
    {
      return false;
    }

    public override void Execute()
    {
      // This guard makes Execute do nothing when Initialize did not succeed.
      if (myExtractTypeRefactoring != null)
        myExtractTypeRefactoring.Execute();
    }

    public override string PresentableName
    {
      get
      {
        return Resources.ResourcesMessages.GetActionExtractType();
      }
    }
  }
}
