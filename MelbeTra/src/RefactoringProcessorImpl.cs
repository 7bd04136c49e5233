/*
 * Runs a RefactoringProcess through its full lifecycle: Initialize, an optional conflict search,
 * making documents writable, and then Execute inside a named command. The order is fixed.
 * GetConflictSearcher and GetDocumentsToModify are called only after Initialize returns true.
 * Execute runs only after any non-resolvable conflicts are accepted and the writability step
 * succeeds. The component interface methods do no work.
 */
using System;
using System.Windows.Forms;
using JetBrains.MelbeTra.Resources;
using MelbeTra.actions;
using JetBrains.MelbeTra.Actions;
using JetBrains.MelbeTra.Component;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Services.Refactoring;
using JetBrains.MelbeTra.Services.Refactoring.Conflicts;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.UI;

namespace MelbeTra
{
	public class RefactoringProcessorImpl : IRefactoringProcessor, IShellComponent, IComponent, IDisposable
	{
		public RefactoringProcessorImpl()
		{
		}

		public void ExecuteRefactoring( RefactoringProcess refactoringProcess, IDataContext context )
		{
			if ( refactoringProcess.Initialize( context ) )
			{
				IConflictSearcher conflictSearcher = refactoringProcess.GetConflictSearcher();
				// A null searcher skips the conflict step entirely.
				if (conflictSearcher != null)
				{
					conflictSearcher.SearchConflicts();
					// Only non-resolvable conflicts open the browser; any result other than OK
					// abandons the refactoring before documents are touched.
					if ( conflictSearcher.NonResolveableConflicts.Length > 0 )
					{
						ConflictBrowserForm conflictBrowserForm = new ConflictBrowserForm( conflictSearcher );
						DialogResult result = conflictBrowserForm.ShowDialog( UIManager.Instance.GetMainWindow() );
						if ( result != DialogResult.OK )
							return;
					}
				}

                IDocument[] documentsToModify = refactoringProcess.GetDocumentsToModify();
                // Captured before execution so that this editor can be shown again afterwards.
                IEditor activeEditor = Shell.Instance.EditorManager.GetActiveEditor();
				bool doProcess = true;

				
                // FAILED stops the refactoring with a message; CHECK_OUT gives the process a
                // chance to adapt and stops it if the process declines.
                EnsureWritableResult result2 = Shell.Instance.DocumentManager.EnsureWritable(documentsToModify);
				if (result2 == EnsureWritableResult.FAILED)
				{
					WindowUtil.ShowMessageBox( ResourcesMessages.GetFailedToMakeWritable(), refactoringProcess.PresentableName );
					doProcess = false;
				}
				else if (result2 == EnsureWritableResult.CHECK_OUT)
				{
					// The processes shown here all return false, so for them CHECK_OUT always
					// cancels execution.
					bool handled = refactoringProcess.HandleContextChange();
					if (!handled)
					{
						WindowUtil.ShowMessageBox( ResourcesMessages.GetFailedToHandleRecentChanges(), refactoringProcess.PresentableName );
						doProcess = false;
					}
				}

				if (doProcess)
				{
					// Execute runs as one command named after the refactoring; finally makes sure
					// EndCommand runs even when an exception is thrown.
					CommandProcessor.Instance.BeginCommand(refactoringProcess.PresentableName);
					try
					{
						refactoringProcess.Execute();
					}
					catch (RefactoringException exception)
					{
						MessageBox.Show(UIManager.Instance.GetMainWindow(), exception.Message, refactoringProcess.PresentableName, MessageBoxButtons.OK, MessageBoxIcon.Error);
						// After a RefactoringException the error is shown and this early return
						// skips reshowing the editor.
						return;
					}
					finally
					{
						CommandProcessor.Instance.EndCommand();
					}
				}

				// Also reached when writability failed, so the editor is shown even if nothing was
				// executed.
				if (activeEditor != null)
					activeEditor.Show();
			}
		}

		public bool IsAvailable( RefactoringProcess refactoringProcess, IDataContext context )
		{
			// Availability is decided entirely by the process itself.
			return refactoringProcess.IsAvailable( context );
		}

		#region IShellComponent Members

		public void OnShellStartup()
		{
		}

		#endregion

		#region IComponent Members

		public void Init()
		{
		}

		#endregion

		#region IDisposable Members

		public void Dispose()
		{
		}

		#endregion
	}
}
