/*
 * Editor action that passes a NEXT movement for the current editor to EditorActionsManager; it is
 * available whenever the data context holds an editor.
 */
using System;

using JetBrains.MelbeTra;
using JetBrains.MelbeTra.Actions;
using JetBrains.MelbeTra.Editor;
using Action = JetBrains.MelbeTra.Actions.Action;


namespace MelbeTra
{

    internal class MoveNextAction : Action
    {
        public MoveNextAction()
        {
        }

        public override String Description { get { return ""; } }

	  public override bool IsAvailable(IDataContext context)
	  {
		  IEditor editor = (IEditor) context.GetData("editor");
		  return editor != null;
	  }

        public override void Execute(IDataContext invocationContext)
        {
            IEditor editor = (IEditor) invocationContext.GetData("editor");
            // Without an editor in the context, Execute does nothing.
            if (editor != null)
                EditorActionsManager.Instance.HandleMovement(editor, EditorMoveAction.NEXT);
        }
    }
}
