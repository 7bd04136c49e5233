/*
 * A read-only record that ties an action id to the handler registered for it and to the assembly
 * that handler's type was loaded from. ActionInfoCollection creates one for each registered id.
 */
namespace JetBrains.MelbeTra.ActionManagement.Impl
{
	using System.Reflection;


	public class ActionInfo
	{
		#region Fields
		
		private string myActionId;
		private IActionHandler myHandler;
		private Assembly myHandlerAssembly;
		
		#endregion
		#region Properties
		
		public string ActionId { get { return myActionId; } }
		public IActionHandler Handler { get { return myHandler; } }
		public Assembly HandlerAssembly { get { return myHandlerAssembly; } }
		
		#endregion
		
		public ActionInfo(string actionId, IActionHandler handler, Assembly handlerAssambly)
		{
			myActionId = actionId;
			myHandler = handler;
			myHandlerAssembly = handlerAssambly;
		}
	}
}
