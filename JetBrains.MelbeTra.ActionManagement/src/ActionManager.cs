/*
 * Defines the shell component through which actions are created, looked up, updated, executed and
 * removed, along with their shortcuts, menus, toolbars and data context. Callers reach the one
 * registered implementation through Instance, which asks the shell for the component of type
 * ActionManager. Most members are abstract and left to that implementation. The toolbar helpers
 * are concrete and only forward to ActionBarManager or build a LocalToolBarWithAction.
 */
namespace JetBrains.MelbeTra.ActionManagement
{
	using System.Drawing;
	using System.Windows.Forms;
	using System.Collections.Generic;
	
	using JetBrains.MelbeTra.Component;
	using JetBrains.MelbeTra.Shell;


	[ShellComponentInterface(ProgramConfigurations.ALL)]
	public abstract class ActionManager
	{
		public static ActionManager Instance
		{
			get
			{
				// The component registered under typeof(ActionManager) is cast, so a registration
				// of another type throws InvalidCastException rather than giving null.
				return (ActionManager)Shell.Instance.GetComponent (typeof (ActionManager));
			}
		}


		/// <summary>
		/// Static keys, typed by the provider each one names, for use with a data context; they are
		/// not readonly.
		/// </summary>
		public static DataConstant<IContextMenuProvider> CONTEXT_MENU_ID_DATA_CONSTANT =
			new DataConstant<IContextMenuProvider>();
		public static DataConstant<IExpandCollapseProvider> EXPAND_COLLAPSE_PROVIDER =
			new DataConstant<IExpandCollapseProvider>();


		public abstract void AddDataRule (IDataConstant dataConstant, DataRule rule);
		public abstract void RemoveDataRule (IDataConstant dataConstant, DataRule rule);
		public abstract IUpdatableAction GetAction (string actionId);
		public abstract void ExecuteAction (string actionId);
		public abstract void ExecuteAction (IExecutableAction action);
		public abstract void ExecuteOverridenAction (IExecutableAction action);
		public abstract bool UpdateAction (string actionId);
		public abstract bool UpdateAction (IUpdatableAction action);
		public abstract IExecutableAction CreateAction(string actionId, ActionPresentation defaultPresentation);
		public abstract IActionGroup CreateActionGroup(string actionId, ActionPresentation defaultPresentation, bool isPopup);
		public abstract IActionWithGroup CreateActionWithGroup(string actionId, ActionPresentation defaultPresentation);
		public abstract ISeparator CreateSeparator();
		public abstract void RemoveAction(string actionId);
		public abstract void RemoveAction(IUpdatableAction action);
		
		#region Actions execution events
		
		public delegate void ExecuteActionHandler(IExecutableAction action);
		
		public abstract event ExecuteActionHandler BeforeExecuteAction;
		public abstract event ExecuteActionHandler AfterExecuteAction;
		#endregion

		public abstract void AddShortcut(ActionShortcut shortcut, IExecutableAction action);
		public abstract void RemoveShortcut(ActionShortcut shortcut, IExecutableAction action);
		public abstract IList<ActionShortcut> GetShortcuts(IExecutableAction action);
		public abstract string GetShortcutsString(IExecutableAction action);
		public abstract void ShowContextMenu(IActionGroup group, Control control, Point screenPoint);
		public abstract MainMenu CreateMainMenu(IActionGroup group);

		/// <summary>
		/// Drops a toolbar made by CreateLocalToolBar: it leaves its group.
		/// </summary>
		public void RemoveToolBar(ToolBar toolBar)
		{
			toolBar.Dispose();
		}

		public abstract ActionBarManager ActionBarManager { get;  }

		/// <summary>
		/// A bar of the group's actions.
		/// </summary>
		public IActionBar CreateToolBar(IActionGroup group)
		{
			// Bars come from the ActionBarManager property, so that property must be non-null
			// here.
			return ActionBarManager.CreateActionBar(group);
		}

		/// <summary>
		/// A toolbar of the group's actions for the window of a tool, the control.
		/// </summary>
		public ToolBar CreateLocalToolBar(IActionGroup group, Control contextControl)
		{
			// The group must implement IInternalActionGroupBase, or the cast throws
			// InvalidCastException. The control is handed to the new toolbar as its context.
			return new LocalToolBarWithAction((IInternalActionGroupBase) group, contextControl);
		}
		
		public abstract IDataContext GetDataContext();
		public abstract IDataContext GetDataContext(Point p);
	}
}
