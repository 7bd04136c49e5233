/*
 * Opens the options dialog modally, owned by the main window returned by the UI manager. The
 * action is always available.
 */
using System;

using JetBrains.MelbeTra.UI;

using JetBrains.MelbeTra.Actions;

namespace MelbeTra
{
	public class ShowOptionsAction : JetBrains.MelbeTra.Actions.Action {
		public ShowOptionsAction()
		{
		}

        public override string Description
		{
			get
			{
				return "MelbeTra Options";
			}
		}

        public override bool IsAvailable(JetBrains.MelbeTra.Actions.IDataContext context)
        {
	        return true;
        }

        public override void Execute(JetBrains.MelbeTra.Actions.IDataContext invocationContext)
		{
			// A new Options form is created on each invocation rather than reused.
			MelbeTra.OptionsUI.Options options = new MelbeTra.OptionsUI.Options();
			options.ShowDialog( UIManager.Instance.GetMainWindow() );
		}
	}
}
