/*
 * Shows solution diagnostics as entries of the shared TaskList, keeping one entry per message text
 * in myTasks. Adding a known text replaces its entry only when the new priority compares higher,
 * so a repeat at the same or a lower priority adds nothing.
 */
using System.Collections;
using System.Windows.Forms;

using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Component;

namespace JetBrains.MelbeTra.ProjectModel.Impl 
{
	internal class SolutionDiagnosticsImpl : SolutionDiagnostics, ISolutionVisitorComponent
	{
		private Hashtable myTasks = new Hashtable();

		public override void AddMessage(string message)
		{
			AddTask(message, TaskPriority.NORMAL);
		}

		public override void AddError(string message)
		{
			AddTask(message, TaskPriority.HIGH);
		}

		public override void RemoveMessage(string message)
		{
			ITask oldTask = (ITask) myTasks[message];

			if (oldTask != null)
			{
				TaskList.Instance.RemoveTask(oldTask);
			}

			myTasks.Remove(message);
		}

		private void AddTask(string message, TaskPriority taskPriority)
		{
			TaskList taskList = TaskList.Instance;
			// With no TaskList nothing is recorded, so a later RemoveMessage finds nothing for
			// that text.
			if (taskList != null)
			{
				ITask oldTask = (ITask) myTasks[message];
				if (oldTask == null || oldTask.Priority < taskPriority)
				{
					if (oldTask != null)
					{
						taskList.RemoveTask(oldTask);
					}
					myTasks[message] = taskList.AddTask(message, taskPriority);
				}
			}
		}

		#region ISolutionComponent members
		public void SolutionBeforeOpened(ISolutionVisitor solutionVisitor)
		{
		}

		public void AfterSolutionOpened()
		{
		}

		/// <summary>
		/// Takes this solution's entries off the list when the solution closes.
		/// </summary>
		public void BeforeSolutionClosed()
		{
			TaskList taskList = TaskList.Instance;
			if (taskList != null)
			{
				foreach (ITask task in myTasks.Values)
				{
					taskList.RemoveTask(task);
				}
			}
		}
		#endregion

		#region IComponent implementation
		public void Init()
		{
		}

		public void Dispose()
		{
		}
		#endregion
	}
}
