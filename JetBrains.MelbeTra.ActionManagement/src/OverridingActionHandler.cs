/*
 * A base class for a handler that attaches itself to existing actions by id and detaches on
 * Dispose. The constructor drops any id whose action ActionManager.Instance cannot find, so
 * myBaseActionIds holds only the actions actually joined.
 */
namespace JetBrains.MelbeTra.ActionManagement
{
	using System;


	public abstract class OverridingActionHandler : IActionHandler, IDisposable
	{
		private string[] myBaseActionIds;

		public OverridingActionHandler(params string[] baseActionIds)
		{
			myBaseActionIds = baseActionIds;

			// find base action handlers
			var ids = new System.Collections.ArrayList();
			IUpdatableAction[] baseActions = GetBaseActions();
			foreach (IUpdatableAction action in baseActions)
				if (action != null)
				{
					// This registration runs in the base constructor, before any derived
					// constructor body has run.
					action.AddHandler(this);
					ids.Add (action.Id);
				}

			myBaseActionIds = (string[]) ids.ToArray(typeof (string));
		}

	
		public abstract bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate);
		public abstract void Execute(IDataContext context, DelegateExecute nextExecute);


		private IUpdatableAction[] GetBaseActions()
		{
			var actions = new IUpdatableAction[myBaseActionIds.Length];
			for (int i = 0; i < myBaseActionIds.Length; i++)
			{
				string baseId = myBaseActionIds[i];
				actions[i] = ActionManager.Instance.GetAction(baseId);
			}
			return actions;
		}


		public void Dispose()
		{
			lock (this)
			{
				// find base action handlers
				IUpdatableAction[] baseActions = GetBaseActions();
				foreach (IUpdatableAction action in baseActions)
					if (action != null)
						action.RemoveHandler(this);
				// Clearing the ids makes a second Dispose find no actions and remove nothing.
				myBaseActionIds = new string[0];
			}
		}

	}
}
