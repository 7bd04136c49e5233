/*
 * Puts Move on the menu. Its description comes from the resource key IDS_ACTION_MOVE.
 */
using System;
using JetBrains.MelbeTra.Resources;
using JetBrains.MelbeTra.Actions;
using JetBrains.MelbeTra.Services.Refactoring;
using StandardActions;
using IDataContext = JetBrains.MelbeTra.Actions.IDataContext;
using Action = JetBrains.MelbeTra.Actions.Action;

namespace MelbeTra
{
    /// <summary>
    /// Menu action for Move. It delegates to a new MoveRefactoringProcess through the shared
    /// processor.
    /// </summary>
    public class MoveAction : Action
    {
        #region Overrides
        public override string Description
        {
            get { return Messages.GetMessage("IDS_ACTION_MOVE"); }
        }

        public override bool IsAvailable(IDataContext context)
        {
            // MoveRefactoringProcess.IsAvailable needs a type element containing the context, and
            // MoveRefactoring.CanMove must accept it.
            RefactoringProcess process = new MoveRefactoringProcess();
            return RefactoringProcessor.Instance.IsAvailable(process, context);
        }

        public override void Execute(IDataContext invocationContext)
        {
            // A failed or cancelled Initialize leaves both refactoring fields of this process
            // null.
            RefactoringProcess process = new MoveRefactoringProcess();
            RefactoringProcessor.Instance.ExecuteRefactoring(process, invocationContext);
        }
        #endregion
    }
}
