/*
 * Brings the find-results tool window forward through an action that is always available. Its
 * description comes from the message resources.
 */
using System;

using JetBrains.MelbeTra.UI;

using JetBrains.MelbeTra.Actions;
using Resources = JetBrains.MelbeTra.Resources;

namespace MelbeTra
{
	
	internal class ShowFindResultsAction : JetBrains.MelbeTra.Actions.Action
	{
        public override string Description
		{
			get
			{
				// The text is looked up by resource key on every read rather than being stored in
				// the action.
				return Resources.Messages.GetMessage("IDS_ACTION_SHOW_FIND_RESULTS");
			}
		}

        public override bool IsAvailable(JetBrains.MelbeTra.Actions.IDataContext context)
        {
	        return true;
        }

        public override void Execute(JetBrains.MelbeTra.Actions.IDataContext invocationContext)
		{
			UIManager.Instance.FindResultsToolWindow.Activate();
		}
	}
}
