/*
 * Puts Introduce Variable on the menu. The action keeps no fields, and its description is read
 * from the resource key IDS_ACTION_INTRODUCE_VARIABLE. Both availability and execution pass a new
 * IntroduceVariableRefactoringProcess, along with the data context, to
 * RefactoringProcessor.Instance.
 */
using System.Windows.Forms;
using JetBrains.MelbeTra.Resources;
using MelbeTra.actionsUI;
using JetBrains.MelbeTra.Actions;
using JetBrains.MelbeTra.Psi.Impl;
using JetBrains.MelbeTra.Services.CodeInsight.Editor.Highlighting;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Services.Refactoring;
using JetBrains.MelbeTra.Services.Refactoring.Conflicts;
using JetBrains.MelbeTra.Services.Refactoring.IntroduceVariable;
using JetBrains.MelbeTra.Services.Refactoring.Util;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.UI;
using StandardActions;
using IDataContext = JetBrains.MelbeTra.Actions.IDataContext;
using Action = JetBrains.MelbeTra.Actions.Action;

namespace MelbeTra
{
    /// <summary>
    /// Menu action for Introduce Variable. Availability and execution both go through the shared
    /// processor with a fresh process each time, so no state carries over between invocations.
    /// </summary>
    public class IntroduceVariableAction : Action
    {
        #region Overrides
        public override string Description
        {
            // The message is looked up again each time the property is read. It is not cached.
            get { return Messages.GetMessage("IDS_ACTION_INTRODUCE_VARIABLE"); }
        }

        public override bool IsAvailable(IDataContext context)
        {
            // The process's own IsAvailable returns false when the context has no editor.
            RefactoringProcess process = new IntroduceVariableRefactoringProcess();
            return RefactoringProcessor.Instance.IsAvailable(process, context);
        }

        public override void Execute(IDataContext invocationContext)
        {
            RefactoringProcess process = new IntroduceVariableRefactoringProcess();
            // Initialize keeps the editor and the dialog's choice in this process's fields, so
            // this same instance must carry them through to Execute.
            RefactoringProcessor.Instance.ExecuteRefactoring(process, invocationContext);
        }
        #endregion
    }
}
