/*
 * Introduces a field either from the expression at the caret or from a local variable at the caret
 * when nothing is selected. Initialize builds the refactoring, selects the expression and
 * highlights every occurrence while the dialog is open. It keeps the refactoring only when the
 * dialog is accepted and clears the highlighting otherwise. Execute removes the highlighting
 * before it runs the refactoring. All changes are confined to the editor's own document.
 */
using System.Windows.Forms;
using System.Collections;

using JetBrains.MelbeTra.Actions;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Services.CodeInsight.Editor.Highlighting;
using JetBrains.MelbeTra.Services.Refactoring;
using JetBrains.MelbeTra.Services.Refactoring.Conflicts;
using JetBrains.MelbeTra.Services.Refactoring.IntroduceField;
using JetBrains.MelbeTra.Services.Refactoring.Util;
using JetBrains.MelbeTra.UI;
using JetBrains.MelbeTra.Util;
using Psi = JetBrains.MelbeTra.Psi;

using JetBrains.MelbeTra.Resources;

namespace MelbeTra
{
  public class IntroduceFieldAction : Action
  {
    public override string Description
    {
      get
      {
        return ResourcesMessages.GetActionIntroduceField();
      }
    }

    public override bool IsAvailable(IDataContext context)
    {
      RefactoringProcess refactoring = new IntroduceFieldRefactoringProcess();
      return RefactoringProcessor.Instance.IsAvailable(refactoring, context);
    }

    public override void Execute(IDataContext invocationContext)
    {
      RefactoringProcess refactoring = new IntroduceFieldRefactoringProcess();
      RefactoringProcessor.Instance.ExecuteRefactoring(refactoring, invocationContext);
    }
  }

  public class IntroduceFieldRefactoringProcess : RefactoringProcess
  {
    /// <summary>
    /// The handle returned by the last highlight call; UnhighlightOccurences uses it to clear the
    /// marks.
    /// </summary>
    private TextHighlightingManager.HighlightingHandler myHighlightingHandler;
    private IntroduceFieldRefactoring myRefactoring;
    private IEditor myEditor;
    public override string PresentableName
    {
      get
      {
        return ResourcesMessages.GetActionIntroduceField();
      }
    }
    public override bool IsAvailable(IDataContext context)
    {
      IEditor editor = (IEditor)context.GetData("editor");
      if (editor == null)
        return false;

      // An expression at the caret takes priority over a local variable.
      Psi.IExpression expression = Psi.ExpressionNavigator.GetExpression(editor);
      if (expression != null)
        return true;

      // With a non-empty selection and no expression found, the command is unavailable.
      if (editor.SelectionModel.GetSelection().Length == 0)
      {
        Psi.IDeclaredElement localVariable = (Psi.IDeclaredElement)context.GetData("psiDeclaredElement");
        if (localVariable == null) return false;
        Psi.IDeclaration[] declarations = localVariable.GetDeclarations();
        // Exactly one declaration is required, and it has to be a local variable declaration.
        if (localVariable is Psi.ILocalVariable && declarations.Length == 1 && declarations[0] is Psi.ILocalVariableDeclaration)
          return true;
      }
      return false;
    }

    public override bool Initialize(IDataContext context)
    {
      IntroduceFieldRefactoring refactoring = null;
      IEditor editor = (IEditor)context.GetData("editor");
      Logger.Assert(editor != null, "editor != null");
      myEditor = editor;

      try
      {
        // if we have an expression intersecting the caret...
        Psi.IExpression expression = Psi.ExpressionNavigator.GetExpression(editor);
        if (expression != null)
        {
          // CheckExpression may throw a RefactoringException, which the catch below turns into a
          // message box and a false result.
          PsiUtil.CheckExpression(expression);
          refactoring = new IntroduceFieldRefactoring(expression);
          // The whole expression is selected so its extent is visible while the dialog is open.
          editor.SelectionModel.SelectText(((Psi.IElement)expression).ToTreeNode().GetRange());
        }
        // ...or a local variable at the caret with nothing selected
        else if (myEditor.SelectionModel.GetSelection().Length == 0)
        {
          Psi.IDeclaredElement localVariableElement = (Psi.IDeclaredElement)context.GetData("psiDeclaredElement");
          if (localVariableElement is Psi.ILocalVariable)
          {
            refactoring = new IntroduceFieldRefactoring((Psi.ILocalVariable)localVariableElement);
          }
        }
      }
      catch (RefactoringException ex)
      {
        WindowUtil.ShowMessageBox(ex.Message, ResourcesMessages.GetActionIntroduceField(), MessageBoxButtons.OK, MessageBoxIcon.Hand);
        return false;
      }

      // If neither branch built a refactoring, for example when the element is not a local
      // variable, the assertion fails at this point.
      Logger.Assert(refactoring != null, "refactoring != null");

      IntroduceFieldDialog dialog = new IntroduceFieldDialog(refactoring);
      // Occurrences stay highlighted while the dialog is open, and they are cleared in
      // Execute, or here when the dialog is not accepted.
      HighlightOccurences(refactoring.Occurences);
      // Only OK stores the refactoring; a cancelled dialog leaves myRefactoring unchanged and
      // removes the highlighting.
      if (dialog.ShowDialog(UIManager.Instance.GetMainWindow()) == DialogResult.OK)
      {
        myRefactoring = refactoring;
        return true;
      }
      UnhighlightOccurences();
      return false;
    }

    public override IConflictSearcher GetConflictSearcher()
    {
      return null;
    }

    public override IDocument[] GetDocumentsToModify()
    {
      // The result is a single-element array holding the editor's document.
      IDocument[] result = new IDocument[1];
      result[0] = myEditor.Document;
      return result;
    }

    public override bool HandleContextChange()
    {
      return false;
    }

    public override void Execute()
    {
      Logger.Assert(myRefactoring != null, "myRefactoring != null");
      // Highlighting is removed before the code changes, while the highlighted ranges still match
      // the text.
      UnhighlightOccurences();
      myRefactoring.Execute();
    }


    /// <summary>
    /// Adds one OCCURENCE entry for each expression's tree range and keeps the handler so the marks
    /// can be cleared later.
    /// </summary>
    private void HighlightOccurences(Psi.IExpression[] expressions)
    {
      ArrayList temp = new ArrayList();
      foreach (Psi.IExpression expression in expressions)
      {
        temp.Add(new HighlightingEntry(((Psi.IElement)expression).ToTreeNode().GetRange(), HighlightingType.OCCURENCE));
      }
      myHighlightingHandler = TextHighlightingManager.Instance.Highlight(myEditor, (HighlightingEntry[])temp.ToArray(typeof(HighlightingEntry)));
    }
    private void UnhighlightOccurences()
    {
      // The null check covers calls made before anything was highlighted.
      if (myHighlightingHandler != null)
        myHighlightingHandler.UnHighlight();
    }
  }
}
