/*
 * Shows license information in a dialog built from the shell descriptor, opened modally over the
 * main window.
 */
using System;

using JetBrains.MelbeTra.Shell.License;
using JetBrains.MelbeTra.UI;

using JetBrains.MelbeTra.Actions;
using Resources = JetBrains.MelbeTra.Resources;
using JetBrains.MelbeTra.Shell;

namespace MelbeTra
{
	
	public class ShowLicenseInformationAction : JetBrains.MelbeTra.Actions.Action {
		public override string Description
		{
			get
			{
				// The text is read from the resource messages, so it follows their language.
				return Resources.ResourcesMessages.GetEnterLicenseDataActionDescription();
			}
		}

        public override bool IsAvailable(JetBrains.MelbeTra.Actions.IDataContext context)
        {
	        // No context is checked, so the action is offered in every context.
	        return true;
        }

        public override void Execute(JetBrains.MelbeTra.Actions.IDataContext invocationContext)
		{
			// The dialog is modal to the main window and is disposed when it closes.
			using (LicenseInfoForm form = new LicenseInfoForm(UIApplicationShell.Instance.Descriptor))
			{
				form.ShowDialog(UIManager.Instance.GetMainWindow());
			}
		}
	}
}
