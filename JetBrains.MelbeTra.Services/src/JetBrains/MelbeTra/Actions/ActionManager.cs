/*
 * String-keyed action plumbing. IDataProvider and IDataContext both answer GetData for an id; for
 * instance, VSWindow returns the current solution for "solution" and null for ids it does not
 * know. IActionManager keeps actions by id and can execute them or query their UI status, either
 * in the current context or against a given data context. It also assigns keyboard shortcuts per
 * action id.
 */
using System;
using System.Windows.Forms;
using System.Runtime.CompilerServices;

using JetBrains.MelbeTra;
using JetBrains.MelbeTra.Component;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Progress;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Search;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.UI;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Actions
{
	public interface IDataProvider
	{
		object GetData(string dataID);
	}

	public interface IDataContext
	{
		object GetData(string id);
	}

	public interface IActionManager : IShellComponent
	{
		Action GetActionByID     (string actionID     );
		void   RegisterAction    (string actionID, Action action);
		void   UnRegisterAction  (string actionID     );
		bool   ExecuteActionInCurrentContext(string actionID);
		UIStatus GetActionUIStatusInCurrentContext(string actionID);
		bool   ExecuteAction     (string actionID, IDataContext dataContext);
		void   SetShortcuts      ();
		bool   SetShortcut       (string actionID, Shortcut shortcut);
		Shortcut GetShortcut     (string actionID);
	}
}
