/*
 * Opens a modal dialog that lists every Visual Studio command name in sorted order and lets the
 * user delete commands from it. The nested form fills its list from VSConnectivity and gives the
 * SelectItemsForm base a remove handler. That handler returns true when the delete went through
 * and false when it failed.
 */
using System;
using System.Windows.Forms;

using EnvDTE;

using JetBrains.MelbeTra.Shell.VS;

using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Actions;

namespace MelbeTra
{
	internal class EditCommandListAction : JetBrains.MelbeTra.Actions.Action
	{
		public EditCommandListAction()
		{
		}

		public override string Description
		{
			get
			{
				return "Allows to remove commands currently registered in VS.NET environment"; 
			}
		}

        public override bool IsAvailable(JetBrains.MelbeTra.Actions.IDataContext context)
        {
	        return true;
        }

        public override void Execute(JetBrains.MelbeTra.Actions.IDataContext invocationContext)
		{
			CommandListEditorForm dlg = new CommandListEditorForm();
			dlg.ShowDialog();
		}
	
		private class CommandListEditorForm : SelectItemsForm
		{
			/// <summary>
			/// Looks the command up by name and deletes it. If any exception is thrown, it shows a
			/// message naming the command, logs the exception and returns false instead of true.
			/// </summary>
			private bool MyRemoveHandler(object commandName)
			{
				EnvDTE.Command command = VSConnectivity.GetCommandByName( (string)commandName );
				try
				{
					command.Delete();
					return true;
				}
				catch(Exception ex)
				{
					MessageBox.Show("Cannot delete command:" + command.Name);
					Logger.LogException(ex);
					return false;
				}
			}

			public CommandListEditorForm()
			{
				string[] allCommands = VSConnectivity.GetAllCommands();
				// The names are sorted in place before SetItems, so the list shows them
				// alphabetically.
				Array.Sort(allCommands);

				RemoveButtonHandler = new SelectItemsForm.RemoveHandler(MyRemoveHandler);
				SetItems(allCommands);
			}
		}
	}
}
