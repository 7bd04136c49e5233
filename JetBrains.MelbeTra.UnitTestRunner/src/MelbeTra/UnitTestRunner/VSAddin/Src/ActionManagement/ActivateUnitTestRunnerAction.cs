/*
 * Handles the "ActivateUnitTestRunner" action by passing Update and Execute straight to a handler
 * built for "UnitTestRunner", so that handler alone decides enablement and activation.
 */
using JetBrains.MelbeTra.ActionManagement;
using JetBrains.MelbeTra.WindowManagement.Actions;

namespace JetBrains.MelbeTra.UnitTestRunner.VSAddin.Src.ActionManagement
{
	public class ActivateUnitTestRunnerAction
	{
		[ActionHandler(new string[] { "ActivateUnitTestRunner" })]
		public class UnitTestRunnerActionHandler : IActionHandler
		{
			// One instance per handler object, reused on every call.
			ActivateToolActionHandler myHandler = new ActivateToolActionHandler("UnitTestRunner");

			public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
			{
				return myHandler.Update(context, presentation, nextUpdate);
			}

			public void Execute(IDataContext context, DelegateExecute nextExecute)
			{
				myHandler.Execute(context, nextExecute);
			}
		}
	}
}
