/*
 * Applies the quick fixes offered by the UI manager's quick-fix control. The action is available
 * only when that control exists and reports that fixes are available.
 */
using System;

using JetBrains.MelbeTra.CodeInsight.QuickFixes;

using JetBrains.MelbeTra.UI;

using JetBrains.MelbeTra.Actions;

namespace MelbeTra
{
	
	internal class ShowIntentionActionsAction : JetBrains.MelbeTra.Actions.Action
	{
        public override string Description
		{
			get
			{
				return "Shows Intension Actions";
			}
		}

        public override bool IsAvailable(JetBrains.MelbeTra.Actions.IDataContext context)
        {
	        IQuickFixUI control = UIManager.Instance.QuickFixUI;
            return control != null && control.QuickFixesAvailable;
        }

        public override void Execute(JetBrains.MelbeTra.Actions.IDataContext invocationContext)
		{
			// Execute repeats the availability check, so a direct call made when no fixes are
			// pending does nothing.
			if (!IsAvailable(invocationContext))
				return;

			IQuickFixUI control = UIManager.Instance.QuickFixUI;
			if (control == null)
				return;

			control.ApplyQuickFixes();
		}
	}
}
