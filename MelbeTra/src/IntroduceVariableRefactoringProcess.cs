/*
 * Drives the introduce-variable refactoring for the expression at the editor's caret or selection.
 * Initialize builds an IntroduceVariableRefactoring, selects its expression, highlights the usages
 * when there is more than one, and shows the dialog. On cancel or a RefactoringException it clears
 * the refactoring, so GetConflictSearcher then returns null. Execute applies the change, removes
 * the highlights and collapses any selection to its end. The editor's document is the only one
 * reported as modified.
 */
using System.Collections;
using System.Windows.Forms;
using JetBrains.MelbeTra.Actions;
using JetBrains.MelbeTra.Services.CodeInsight.Editor.Highlighting;
using JetBrains.MelbeTra.Util;
using MelbeTra.actionsUI;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Progress;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Impl;
using JetBrains.MelbeTra.Psi.Resolve;
using JetBrains.MelbeTra.Services.Refactoring;
using JetBrains.MelbeTra.Services.Refactoring.Conflicts;
using JetBrains.MelbeTra.Services.Refactoring.IntroduceVariable;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.UI;
using Resources = JetBrains.MelbeTra.Resources;
using JetBrains.MelbeTra.Services.Refactoring.Util;

namespace MelbeTra
{
    public class IntroduceVariableRefactoringProcess : RefactoringProcess
    {
        /// <summary>
        /// Non-null only after a confirmed dialog; Execute uses it without a check, so it depends
        /// on a successful Initialize.
        /// </summary>
        private IntroduceVariableRefactoring myIntroduceVariableRefactoring = null;
        /// <summary>
        /// Set only when the expression has more than one usage; it remains null otherwise.
        /// </summary>
        private TextHighlightingManager.HighlightingHandler myHighlightingHandler;
        /// <summary>
        /// Set at the start of Initialize and read later by GetDocumentsToModify, Execute and the
        /// highlighting helpers.
        /// </summary>
        private IEditor myEditor;

        public override string PresentableName
        {
            get { return "Introduce Variable"; }
        }

        public override IDocument[] GetDocumentsToModify()
        {
            // A one-element array holding only the current editor's document, so the processor's
            // writability check covers only that document.
            IDocument[] documents = new IDocument[1];
            documents[0] = myEditor.Document;
            return documents;
        }

        public override bool HandleContextChange()
        {
            return false;
        }

        public override bool IsAvailable(IDataContext context)
        {
            IEditor editor = (IEditor)context.GetData(DataConstants.EDITOR);

            if (editor == null) return false;
            // The refactoring's static check decides availability once an editor exists.
            return IntroduceVariableRefactoring.IsAvailable(editor);
        }

        public override bool Initialize(IDataContext context)
        {
            myEditor = (IEditor)context.GetData(DataConstants.EDITOR);
            if (myEditor == null) return false;
            // A null result falls through to the error message in the else branch.
            IExpression expr = (IExpression)ExpressionNavigator.GetExpression(myEditor);
            if (expr != null)
            {
                try
                {
                    PsiUtil.CheckExpression(expr);
                    myIntroduceVariableRefactoring = new IntroduceVariableRefactoring(expr);
                    // Selects the range of the expression as held by the refactoring.
                    myEditor.SelectionModel.SelectText(((IElement)myIntroduceVariableRefactoring.Expression).ToTreeNode().GetRange());

                    using (IntroduceVariableDialog dialog = new IntroduceVariableDialog(myIntroduceVariableRefactoring))
                    {
                        // Highlights only when the expression occurs more than once; a single
                        // usage leaves myHighlightingHandler unchanged.
                        if (myIntroduceVariableRefactoring.Usages.Length > 1)
                            HighlightOccurences();
                        DialogResult result = dialog.ShowDialog(UIManager.Instance.GetMainWindow());
                        if (result == DialogResult.OK)
                        {
                            // After OK the highlights stay in place until Execute removes them.
                            return true;
                        }
                        else
                        {
                            UnhighlightOccurences();
                            // Clearing the field makes GetConflictSearcher return null.
                            myIntroduceVariableRefactoring = null;
                            return false;
                        }
                    }
                }
                catch (RefactoringException exception)
                {
                    // Cleared so that no half-built refactoring is left behind after the error.
                    myIntroduceVariableRefactoring = null;
                    WindowUtil.ShowMessageBox(exception.Message, "Introduce Variable", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
            }
            else
            {
                // Shown when no expression is found at the caret or selection; initialization then
                // fails.
                WindowUtil.ShowMessageBox(Resources.Messages.GetMessage("IDS_INTRODUCE_VARIABLE_EXPRESSION_NOT_FOUND"),
                    Resources.Messages.GetMessage("IDS_ACTION_INTRODUCE_VARIABLE"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }

        public override IConflictSearcher GetConflictSearcher()
        {
            if (myIntroduceVariableRefactoring == null) return null;
            return myIntroduceVariableRefactoring.GetConflictSearcher();
        }

        public override void Execute()
        {
            myIntroduceVariableRefactoring.Execute();
            UnhighlightOccurences();
            // Collapses a non-empty selection to an empty range at its end offset; for example, a
            // selection from 10 to 25 becomes a caret at 25.
            if (myEditor.SelectionModel.GetSelection().Length > 0) myEditor.SelectionModel.SelectText(new TextRange(myEditor.SelectionModel.GetSelection().EndOffset));
        }

        private void HighlightOccurences()
        {
            ArrayList entries = new ArrayList();

            foreach (IExpression expr in myIntroduceVariableRefactoring.Usages)
            {
                entries.Add(new HighlightingEntry(((IElement)expr).ToTreeNode().GetRange(),
                    HighlightingType.Selection));
            }
            myHighlightingHandler = TextHighlightingManager.Instance.Highlight(myEditor, (HighlightingEntry[])entries.ToArray(typeof(HighlightingEntry)));
        }

        private void UnhighlightOccurences()
        {
            // Null-guarded because highlighting is skipped when there is only one usage.
            if (myHighlightingHandler != null) myHighlightingHandler.UnHighlight();
        }
    }
}
