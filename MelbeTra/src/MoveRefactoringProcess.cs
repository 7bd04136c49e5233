/*
 * Moves a type to another namespace, or extracts it into its own file, depending on the option the
 * user picks in MoveRefactoringDialog. Initialize resets both refactoring fields and then sets at
 * most one of them: myMoveRefactoring when Move is chosen and the move is built in a progress
 * window, and myExtractTypeRefactoring for any other choice. GetDocumentsToModify and
 * GetConflictSearcher report only for a move, returning an empty array and null for an extraction.
 * Execute runs whichever refactoring was set.
 */
using System.Windows.Forms;
using JetBrains.MelbeTra.Actions;
using JetBrains.MelbeTra.Progress;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Impl;
using JetBrains.MelbeTra.Services.Refactoring;
using JetBrains.MelbeTra.Services.Refactoring.Conflicts;
using JetBrains.MelbeTra.Services.Refactoring.Move;
using JetBrains.MelbeTra.Services.Refactoring.ExtractClass;
using JetBrains.MelbeTra.Services.Refactoring.Util;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.UI;
using JetBrains.MelbeTra.Util;

namespace MelbeTra
{
	public class MoveRefactoringProcess : RefactoringProcess
	{
		/// <summary>
		/// Set only when the user chose Move and construction was not cancelled.
		/// </summary>
		private MoveRefactoring myMoveRefactoring = null;
        /// <summary>
        /// Set only on the extraction path of Initialize.
        /// </summary>
        private ExtractTypeRefactoring myExtractTypeRefactoring = null;

		#region Overrides
		public override string PresentableName
		{
			get { return "Move"; }
		}

		public override IDocument[] GetDocumentsToModify()
		{
			// Passes a null progress indicator, so documents are collected without visible
			// progress; when no move is set, the result is an empty array.
			if (myMoveRefactoring != null) return myMoveRefactoring.GetDocuments(NullProgressIndicator.INSTANCE);
			return new IDocument[0];
		}

		public override bool HandleContextChange()
		{
			return false;
		}

		public override bool IsAvailable(IDataContext context)
		{
			// Works on the type that contains the context's element, not on the element itself.
			ITypeElement typeElement = DataContextUtil.GetContainingTypeElement(context);
			if (typeElement == null) return false;
			return MoveRefactoring.CanMove(typeElement);
		}

		public override bool Initialize(IDataContext context)
		{
			// Both fields are cleared first so that results from a previous run are never reused.
			myMoveRefactoring = null;
			myExtractTypeRefactoring = null;
			if (!IsAvailable(context)) return false;
			ITypeElement typeElement = DataContextUtil.GetContainingTypeElement(context);
			try
			{
				// Only the first declaration of the type is examined.
				ITypeDeclaration decl = (ITypeDeclaration) (typeElement.GetDeclarations()[0]);
				bool canExtract = false;
				if (decl != null)
				{
					// CheckDeclaration signals an unsuitable declaration by throwing; the
					// exception is swallowed and only leaves canExtract false, which is then
					// passed to the dialog.
					try
					{
						ExtractTypeRefactoring.CheckDeclaration(decl);
						canExtract = true;
					}
					catch (RefactoringException){}
				}
                using (MoveRefactoringDialog dialog = new MoveRefactoringDialog(typeElement, canExtract))
                {
                    ExtractTypeRefactoring extractRefactoring = null;
                    if (canExtract)
                    {
                        // The extraction refactoring is built before the dialog opens so that its
                        // proposed FileName can prefill the dialog.
                        extractRefactoring = new ExtractTypeRefactoring(decl);
                        dialog.FileName = extractRefactoring.FileName;
                    }

                    DialogResult result = dialog.ShowDialog(UIManager.Instance.GetMainWindow());

                    if (result == DialogResult.OK)
                    {
                        if (dialog.MoveType == MoveRefactoringDialog.enMoveType.Move)
                        {
                            using (SyncProgressWindow progress = new SyncProgressWindow())
                            {
                                bool cancelled;
                                // Builds the MoveRefactoring inside a progress window;
                                // initialization fails if the task is cancelled or returns null.
                                myMoveRefactoring = (MoveRefactoring)progress.ExecuteTask(
                                    new TaskWithProgress(new RefactoringInitializer(typeElement, dialog.Namespace).Execute),
                                    "Initializing", out cancelled);
                                return !cancelled && myMoveRefactoring != null;
                            }
                        }
                        else
                        {
                            // Any choice other than Move takes the extraction path, using the file
                            // name from the dialog.
                            myExtractTypeRefactoring = extractRefactoring;
                            myExtractTypeRefactoring.FileName = dialog.FileName;
                            return myExtractTypeRefactoring != null;
                        }
                    }
                }
			}
			catch (RefactoringException exception)
			{
				myMoveRefactoring = null;
				// Errors from the declaration lookup, the dialog or the refactoring constructors
				// are shown as a message box titled "Move".
				WindowUtil.ShowMessageBox(exception.Message, "Move", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}
			// Reached when the dialog is not confirmed.
			return false;
		}

		public override IConflictSearcher GetConflictSearcher()
		{
			if (myMoveRefactoring == null) return null;
			return myMoveRefactoring.ConflictSearcher;
		}

		public override void Execute()
		{
			// The move takes precedence; otherwise the extraction must have been set by
			// Initialize, which the assert checks.
			if (myMoveRefactoring != null)
				myMoveRefactoring.Execute(NullProgressIndicator.INSTANCE);
			else
			{
				Logger.Assert(myExtractTypeRefactoring != null, "myExtractTypeRefactoring != null");
				myExtractTypeRefactoring.Execute();
			}
		}
		#endregion

		#region Private methods

		/// <summary>
		/// Progress-task body that constructs the MoveRefactoring from the captured type and target
		/// namespace, holding a write lock during construction.
		/// </summary>
		private class RefactoringInitializer
		{
			private ITypeElement myTypeElement;
			private string myNamespace;
			public RefactoringInitializer(ITypeElement typeElement, string ns)
			{
				myTypeElement = typeElement;
				myNamespace = ns;
			}

			public object Execute(IProgressIndicator pi)
			{
				using (WriteLockCookie.Create())
				{
					return new MoveRefactoring(myTypeElement, myNamespace, pi);
				}
			}
		}

		private class MoveRefactoringExecutor
		{
			private MoveRefactoring myMoveRefactoring;
			public MoveRefactoringExecutor(MoveRefactoring moveRefactoring)
			{
				myMoveRefactoring = moveRefactoring;
			}

			public object Execute(IProgressIndicator progressIndicator)
			{
				using (ReadLockCookie.Create())
				{
					myMoveRefactoring.Execute(progressIndicator);
				}
				return null;
			}
		}

		private class DocumentsEvaluator
		{
			private MoveRefactoring myMoveRefactoring;
			public DocumentsEvaluator(MoveRefactoring moveRefactoring)
			{
				myMoveRefactoring = moveRefactoring;
			}

			public object Execute(IProgressIndicator progressIndicator)
			{
				using (ReadLockCookie.Create())
				{
					myMoveRefactoring.GetDocuments(progressIndicator);
				}
				return null;
			}
		}
		#endregion
	}
}
