/*
 * Drives the introduce-parameter refactoring from the editor. IsAvailable accepts a constructor,
 * indexer or method context in one of two cases: an expression that sits inside a statement, or,
 * when nothing is selected, a local variable with a single declaration. Initialize builds an
 * IntroduceParameterRefactoring for that expression or variable, highlights its occurrences, and
 * stores it in myRefactoring only if the dialog is confirmed. GetConflictSearcher,
 * GetDocumentsToModify and Execute assert that myRefactoring is set, so they depend on a
 * successful Initialize. Each of them runs its work in a non-cancelable progress window under a
 * read lock.
 */
using System.Collections;
using System.Windows.Forms;
using JetBrains.MelbeTra.Resources;
using MelbeTra.actionsUI;
using JetBrains.MelbeTra.Actions;
using JetBrains.MelbeTra.Services.CodeInsight.Editor.Highlighting;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Progress;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Services.Refactoring;
using JetBrains.MelbeTra.Services.Refactoring.Conflicts;
using JetBrains.MelbeTra.Services.Refactoring.IntroduceParameter;
using JetBrains.MelbeTra.Services.Refactoring.Util;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.UI;
using StandardActions;
using IDataContext = JetBrains.MelbeTra.Actions.IDataContext;

namespace MelbeTra
{
    public class IntroduceParameterRefactoringProcess : RefactoringProcess
    {
        /// <summary>
        /// Set only when the dialog in Initialize returns OK; the later overrides assert that it is
        /// non-null.
        /// </summary>
        private IntroduceParameterRefactoring myRefactoring;
        /// <summary>
        /// Captured in Initialize so that HighlightOccurences knows which editor to mark.
        /// </summary>
        private IEditor myEditor;
        /// <summary>
        /// Handle returned by the last HighlightOccurences call; while it is null,
        /// UnhighlightOccurences does nothing.
        /// </summary>
        private TextHighlightingManager.HighlightingHandler myHighlightingHandler;

        public override string PresentableName
        {
            get { return ResourcesMessages.GetIntroduceParameterAction(); }
        }

        public override bool IsAvailable(IDataContext context)
        {
            IEditor editor = (IEditor)context.GetData(DataConstants.EDITOR);
            ITypeMember member = context.GetData(DataConstants.PSI_TYPE_OR_TYPE_MEMBER) as ITypeMember;

            // The is-tests fail on null, so a missing member is rejected here along with any
            // member that is not one of these three kinds.
            if (!(member is IConstructor) && !(member is IIndexer) && !(member is IMethod)) return false;
            if (editor == null) return false;
            // When an expression is found in the editor, availability depends only on whether it
            // lies inside a statement.
            IExpression expr = (IExpression)ExpressionNavigator.GetExpression(editor);
            if (expr != null)
            {
                return (expr.GetContainingStatement() != null);
            }
            else if (editor.SelectionModel.GetSelection().Length == 0)
            {
                // Fallback when there is no expression and no selection: the element must be a
                // local variable with exactly one declaration, and that declaration must be a
                // local variable declaration.
                IDeclaredElement declaredElement = (IDeclaredElement)context.GetData(DataConstants.PSI_DECLARED_ELEMENT);
                if (declaredElement == null) return false;
                IDeclaration[] declarations = declaredElement.GetDeclarations();

                if (declaredElement is ILocalVariable && declarations.Length == 1 && declarations[0] is ILocalVariableDeclaration)
                {
                    return true;
                }
            }

            // A non-empty selection that is not an expression also ends here.
            return false;
        }

        public override bool Initialize(IDataContext context)
        {
            IntroduceParameterRefactoring refactoring = null;
            IEditor editor = (IEditor)context.GetData(DataConstants.EDITOR);
            // Initialize expects IsAvailable to have already confirmed that there is an editor.
            Logger.Assert(editor != null, "editor != null");

            myEditor = editor;
            try
            {
                IExpression expr = (IExpression)ExpressionNavigator.GetExpression(editor);
                if (expr != null)
                {
                    PsiUtil.CheckExpression(expr);
                }

                ITypeMember targetMember = null;
                // For an overridable member, CheckInheritance receives it by ref and may replace
                // it; a false result aborts the refactoring.
                IOverridableMember overridableMember = context.GetData(DataConstants.PSI_TYPE_OR_TYPE_MEMBER) as IOverridableMember;
                if (overridableMember != null)
                {
                    IDeclaredElement member = (IDeclaredElement)overridableMember;
                    if (!RefactoringProcessUtil.CheckInheritance(ref member, "Introduce Parameter")) return false;

                    // If the context member is not overridable, targetMember stays null and the
                    // refactoring is built with null.
                    targetMember = (ITypeMember)member;
                }
                if (expr != null)
                {
                    PsiUtil.CheckExpression(expr);
                    refactoring = new IntroduceParameterRefactoring(expr, targetMember);
                    // Selects the expression's full text range in the editor.
                    editor.SelectionModel.SelectText(((IElement)expr).ToTreeNode().GetRange());
                }
                else if (myEditor.SelectionModel.GetSelection().Length == 0)
                {
                    IDeclaredElement declaredElement = (IDeclaredElement)context.GetData(DataConstants.PSI_DECLARED_ELEMENT);
                    if (declaredElement is ILocalVariable)
                    {
                        refactoring = new IntroduceParameterRefactoring((ILocalVariable)declaredElement, targetMember);
                    }
                }

                // Fires when neither branch built a refactoring, for example when the declared
                // element is not a local variable.
                Logger.Assert(refactoring != null, "refactoring != null");
                IntroduceParameterDialog dlg = new IntroduceParameterDialog(refactoring);
                // Highlights are removed when the dialog is cancelled, and otherwise in Execute.
                HighlightOccurences(refactoring.Expressions);
                // Only an OK result stores the refactoring, which the later overrides rely on.
                if (dlg.ShowDialog(UIManager.Instance.GetMainWindow()) == DialogResult.OK)
                {
                    myRefactoring = refactoring;

                    return true;
                }
                UnhighlightOccurences();
            }
            catch (RefactoringException exception)
            {
                // A RefactoringException from the checks or the constructor is shown as an error
                // box and reported as a failed initialization.
                WindowUtil.ShowMessageBox(exception.Message, ResourcesMessages.GetIntroduceParameterAction(), MessageBoxButtons.OK, MessageBoxIcon.Error);

                return false;
            }

            return false;
        }

        public override IConflictSearcher GetConflictSearcher()
        {
            Logger.Assert(myRefactoring != null, "myRefactoring != null");

            using (ProgressWindow progress = new ProgressWindow(true))
            {
                // Runs the private overload of the same name as a progress task and casts its
                // object result back to a searcher.
                return (IConflictSearcher)progress.ExecuteTaskNonCancelable(new TaskWithProgress(GetConflictSearcher),
                           ResourcesMessages.GetSearchingReferences());
            }
        }

        /// <summary>
        /// Task body for the progress window; it holds a read lock for the whole conflict search.
        /// </summary>
        private object GetConflictSearcher(IProgressIndicator progressIndicator)
        {
            using (ReadLockCookie.Create())
            {
                return myRefactoring.GetConflictSearcher(progressIndicator);
            }
        }

        public override IDocument[] GetDocumentsToModify()
        {
            Logger.Assert(myRefactoring != null, "myRefactoring != null");

            using (ProgressWindow progress = new ProgressWindow(true))
            {
                // Same pattern as GetConflictSearcher, with the task result cast to a document
                // array.
                return (IDocument[])progress.ExecuteTaskNonCancelable(new TaskWithProgress(GetDocumentsToModify),
                           ResourcesMessages.GetSearchingReferences());
            }
        }

        private object GetDocumentsToModify(IProgressIndicator progress)
        {
            using (ReadLockCookie.Create())
            {
                return myRefactoring.GetDocumentsToModify(progress);
            }
        }

        public override bool HandleContextChange()
        {
            // Returning false makes the processor abort whenever documents have to be checked out
            // before writing.
            return false;
        }

        public override void Execute()
        {
            Logger.Assert(myRefactoring != null, "myRefactoring != null");
            // References are searched first under a read lock; the highlights are removed before
            // the refactoring changes the text.
            using (ProgressWindow progress = new ProgressWindow(true))
            {
                progress.ExecuteTaskNonCancelable(new TaskWithProgress(SearchReferences), ResourcesMessages.GetActionEncapsulateField());
            }
            UnhighlightOccurences();
            myRefactoring.Execute();
        }

        private object SearchReferences(IProgressIndicator progress)
        {
            using (ReadLockCookie.Create())
            {
                // Task result is unused, so null is returned after the search.
                myRefactoring.SearchReferences(progress);

                return null;
            }
        }

        private void HighlightOccurences(IExpression[] expressions)
        {
            // Gets one selection-style entry per occurrence range; all entries are registered in a
            // single Highlight call.
            ArrayList entries = new ArrayList();

            foreach (IExpression expr in expressions)
            {
                entries.Add(new HighlightingEntry(((IElement)expr).ToTreeNode().GetRange(),
                                HighlightingType.Selection));
            }
            // The returned handler overwrites any previous one in myHighlightingHandler.
            myHighlightingHandler = TextHighlightingManager.Instance.Highlight(myEditor, (HighlightingEntry[])entries.ToArray(typeof(HighlightingEntry)));
        }

        private void UnhighlightOccurences()
        {
            // Null-guarded so that it is harmless when nothing was highlighted.
            if (myHighlightingHandler != null) myHighlightingHandler.UnHighlight();
        }
    }
}
