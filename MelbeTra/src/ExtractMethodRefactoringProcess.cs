/*
 * Extracts code selected in the active editor into a new method. IsAvailable and Initialize both
 * take the editor from the context's "editor" entry and ask ExtractMethodModelFactory about the
 * current selection. Initialize builds the model, shows the dialog and keeps the editor for
 * Execute. Execute applies the refactoring and moves the caret to the end of the element it
 * returns, so Initialize must have succeeded first.
 */
using System.Windows.Forms;
using JetBrains.MelbeTra.Actions;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Services.Refactoring;
using JetBrains.MelbeTra.Services.Refactoring.Conflicts;
using JetBrains.MelbeTra.Services.Refactoring.ExtractMethod;
using JetBrains.MelbeTra.Services.Refactoring.ExtractMethod.Impl;
using JetBrains.MelbeTra.UI;
using JetBrains.MelbeTra.Util;
using Resources=JetBrains.MelbeTra.Resources;

namespace MelbeTra
{
	public class ExtractMethodRefactoringProcess : RefactoringProcess
	{
		private ExtractMethodRefactoring myExtractMethodRefactoring;
		/// <summary>
		/// The editor captured by Initialize; Execute moves its caret.
		/// </summary>
		private IEditor myEditor;

		public override IDocument[] GetDocumentsToModify()
		{
			return myExtractMethodRefactoring.GetDocuments();
		}

		public override bool HandleContextChange()
		{
			return false;
		}

		public override string PresentableName { get { return Resources.ResourcesMessages.GetActionExtractMethod(); } }

		public override IConflictSearcher GetConflictSearcher()
		{
			return null;
		}

		public override void Execute()
		{
			IElement result = myExtractMethodRefactoring.Execute();
			// The caret lands at the end offset of the returned element's tree range.
			myEditor.CaretModel.MoveToOffset(result.ToTreeNode().GetRange().EndOffset);
		}

		public override bool IsAvailable(IDataContext context)
		{
			// This local shadows the field, so IsAvailable never changes the stored editor.
			IEditor myEditor = (IEditor)context.GetData("editor");
			if (myEditor == null) return false;
			TextRange selection = myEditor.SelectionModel.GetSelection();

			bool s = ExtractMethodModelFactory.IsAvailable(myEditor.Document, selection);
			return s;
		}

		public override bool Initialize(IDataContext context)
		{
			// Cleared first, so a cancelled or failed run cannot leave a refactoring from an
			// earlier call.
			myExtractMethodRefactoring = null;
			myEditor = (IEditor)context.GetData("editor");
			TextRange selection = myEditor.SelectionModel.GetSelection();

			try
			{
				IExtractMethodModel model = ExtractMethodModelFactory.CreateExtractMethodModel(myEditor.Document, selection);
				if (model == null) return false;
				StatementsExtractMethodModel modelStat = model as StatementsExtractMethodModel;
				if (modelStat != null)
				{
					IStatement[] statements = modelStat.StatementsRange.Statements;
					// The range runs from the start of the first statement to the end of the last.
					// For example, statements at 100–120 and 130–150 give 100–150. This assumes
					// the model holds at least one statement.
					TextRange r = new TextRange(((IElement)statements[0]).ToTreeNode().GetRange().StartOffset, ((IElement)statements[statements.Length - 1]).ToTreeNode().GetRange().EndOffset);
					// Only an empty selection is replaced, which shows the user which statements
					// the model picked; a non-empty selection is kept as it is.
					if (myEditor.SelectionModel.GetSelection().Length == 0)
						myEditor.SelectionModel.SelectText(r);
				}
				ExtractMethodDialog dialog = new ExtractMethodDialog(model);
				if (dialog.ShowDialog(UIManager.Instance.GetMainWindow()) == DialogResult.OK)
				{
					myExtractMethodRefactoring = new ExtractMethodRefactoring(model);
					return true;
				}
			}
			catch (RefactoringException refExc)
			{
				myExtractMethodRefactoring = null;
				// A RefactoringException from building the model or showing the dialog is shown in
				// a message box and Initialize returns false; other exceptions propagate.
				WindowUtil.ShowMessageBox(refExc.Message, "Extract Method", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			return false;
		}
	}
}
