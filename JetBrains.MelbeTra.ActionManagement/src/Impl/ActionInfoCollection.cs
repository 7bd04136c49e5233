/*
 * Registers action handlers found in loaded types and looks them up by action id. OnTypesLoaded
 * reads each type's ActionHandlerAttribute, builds one handler instance for each id listed there,
 * and stores it through Add in a Hashtable keyed by id. Lookups either return null quietly or log
 * an error first. Entries leave the map only through RemoveActionInfo.
 */
namespace JetBrains.MelbeTra.ActionManagement.Impl
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Reflection;
	
	using JetBrains.MelbeTra.Util;
	using JetBrains.MelbeTra.Shell;


	/// <summary>
	/// Collection of actions.
	/// </summary>
	internal class ActionInfoCollection
	{
		#region Fields
		Hashtable myMap = new Hashtable();
		#endregion
		#region Constructor
		
		public ActionInfoCollection()
		{
		}
		
		#endregion
		
		#region Init & dispose
		
		void Add(string actionId, IActionHandler handler, Assembly assembly)
		{
			// The first handler registered for an id wins. Later ones are logged, as an error
			// outside the test shell, and are dropped.
			if (myMap[actionId] != null)
			{
				if (!Shell.Instance.IsTestShell)
					Logger.LogError("Duplicate handler for action {0}. Handler = {1}", actionId, handler);
				else
					Logger.LogMessage("Duplicate handler for action {0}. Handler = {1}. Second definition ignored", actionId, handler);
				return;
			}
			
			myMap.Add(actionId, new ActionInfo(actionId, handler, assembly));
		}
		#endregion
		
		#region Registered actions accessors
		
		/// <summary>
		/// Try to find action, return null if not found.
		/// </summary>
		public ActionInfo GetActionInfoSafe(string actionId)
		{
			// A missing id gives null from the Hashtable indexer, and a null id throws
			// ArgumentNullException.
			return myMap[actionId] as ActionInfo;
		}

		/// <summary>
		/// Find action, produce error if not found.
		/// </summary>
		/// <returns>ActionInfo for the action.</returns>
		public ActionInfo GetActionInfo(string actionId)
		{
			var action = GetActionInfoSafe(actionId);
			if (action == null)
			{
				if (!Shell.Instance.IsTestShell)
					Logger.LogError("No handler defined for action {0}", actionId);
				else
                    Logger.LogMessage("No handler defined for action {0}", actionId);
			}
			// Null is still returned after logging, so callers must check the result.
			return action;
		}
		#endregion

		#region Register / unregister

		/// <summary>
		/// Removes actions tracking info from collection.
		/// </summary>
		/// <param name="actionId">Known action Id</param>
		public void RemoveActionInfo(string actionId)
		{
			myMap.Remove(actionId);
		}

		#endregion
		#region ShellComponents listener
		
		/// <summary>
		/// Ids of all registered actions.
		/// </summary>
		/// <returns>Array of strings</returns>
		public string[] GetUnused()
		{
			// Every registered id is returned, in the Hashtable's unspecified key order.
			var ids = new ArrayList(myMap.Keys);
			return (string[]) ids.ToArray(typeof (string));
		}

		public void OnTypesLoaded(ICollection<Assembly> assemblies, ICollection<Type> types)
		{
			foreach(Type type in types)
			{
				object[] attributes = type.GetCustomAttributes(typeof(ActionHandlerAttribute), false);
				// Each type passed in is expected to carry exactly one ActionHandlerAttribute,
				// looked up without inheritance.
				Logger.Assert(attributes.Length == 1);

				if (!typeof(IActionHandler).IsAssignableFrom(type))
				{
					Logger.LogError("Error: action handler {0} does not implement IActionHandler", type.FullName);
					continue;
				}
				
				var actionHandlerAttribute = (ActionHandlerAttribute)attributes[0];
				for (int i = 0; i < actionHandlerAttribute.IdsCount; i++)
				{
					var actionID = actionHandlerAttribute.ActionId(i);
					// A constructor that takes the action id as its only string parameter, public
					// or not, is used first. Otherwise the public parameterless constructor is
					// used via Activator.CreateInstance. A type with two ids therefore yields two
					// separate handler instances.
					ConstructorInfo constructorInfo = type.GetConstructor(
						BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance,
						null,
						new Type[] { typeof(string) },
						null);
					IActionHandler pluginAction = null;
					pluginAction = (IActionHandler) (constructorInfo != null ? constructorInfo.Invoke(new object[]{actionID}) : Activator.CreateInstance(type));
					if (pluginAction == null)
					{
						Logger.LogError("Failed to create ActionHandler {0}", type.FullName);
						continue;
					}

					Add(actionID, pluginAction, type.Assembly);
				}
			}
		}

        public void TypesUnloaded(Assembly[] assemblies, Type[] types)
        {
		}
		#endregion
	}
}
