/*
 * Toggles persistence for the solution stored under the "solution" key of the data context.
 * Turning it on first asks for a file path in a dialog that starts at the handler's directory.
 * When persistence is already on, the switch is called with a null path. The menu item shows as
 * checked while persistence is enabled.
 */
using System;


using EnvDTE;

using JetBrains.MelbeTra.ProjectModel;

using MessageBox=System.Windows.Forms.MessageBox;
using JetBrains.MelbeTra.UI;
using JetBrains.MelbeTra.Actions;

namespace MelbeTra
{
	internal class PersistenceFlagAction : JetBrains.MelbeTra.Actions.Action
	{
        public override string Description
		{
			get 
			{
				return "Toggle persistence on/off";
			}
		}

        public override bool IsAvailable(JetBrains.MelbeTra.Actions.IDataContext context)
        {
	        // The action is offered only when the context carries a solution.
	        return null != context.GetData("solution");
        }

        public override void Execute(JetBrains.MelbeTra.Actions.IDataContext invocationContext)
		{
            ISolution solution = (ISolution) invocationContext.GetData("solution");

			string persistencePath = null;
            
            if (!IDE.Actions.PersistenceFlagActionHandler.SolutionPersistenceEnabled(solution))
			{
				AddToProjectForm form = new AddToProjectForm(IDE.Actions.PersistenceFlagActionHandler.GetStartDirectory(solution), true);
				form.ShowDialog(UIManager.Instance.GetMainWindow());

				// A null or empty path returns early, so SwitchPersistence is never called and
				// persistence stays as it was.
				if (form.FilePath == null || form.FilePath == string.Empty)
				{
					return;
				}
		
				persistencePath = form.FilePath;
			}

            // If persistence was already enabled, persistencePath is still null at this point.
            IDE.Actions.PersistenceFlagActionHandler.SwitchPersistence(solution, persistencePath);
		}

        public override UIStatus GetUIStatus(JetBrains.MelbeTra.Actions.IDataContext context)
        {
            ISolution solution = (ISolution) context.GetData("solution");

            UIStatus status = base.GetUIStatus(context);
            // Checked is added only when a solution is present, the base status is enabled and
            // persistence is on. Otherwise the base status comes back unchanged.
            if (null != solution && (status & UIStatus.Enabled) != 0 && IDE.Actions.PersistenceFlagActionHandler.SolutionPersistenceEnabled(solution))
                status |= UIStatus.Checked;

            return status;
        }
	}
}
