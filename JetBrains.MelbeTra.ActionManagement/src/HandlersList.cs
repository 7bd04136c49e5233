/*
 * Keeps the handler list of one action and lets that list be changed while it is being walked.
 * While the list is locked, adds and removes are queued, and they are applied when the last lock
 * is released. Callers lock either with Lock/Release pairs or with a Cookie in a using block,
 * which locks when it is built and releases on Dispose.
 */
namespace JetBrains.MelbeTra.ActionManagement
{
	using System;

	using JetBrains.MelbeTra.Util;


	internal class HandlersList
	{
		public class Cookie : IDisposable
		{
			private readonly HandlersList myHandlersList;
			
			public Cookie(HandlersList handlersList)
			{
				myHandlersList = handlersList;
				myHandlersList.Lock();
			}
			public void Dispose()
			{
				myHandlersList.Release();
			}
		}
		
		#region Fields

		protected System.Collections.ArrayList myHandlers = new System.Collections.ArrayList();
		/// <summary>
		/// These queues are filled only while the list is locked, and they are null when nothing is
		/// pending.
		/// </summary>
		protected System.Collections.ArrayList myAddHandlers;
		protected System.Collections.ArrayList myRemoveHandlers;
		protected int myLockCount;
		
		private readonly string myId;

		#endregion
		#region Properties
		
		public int Count { get { return myHandlers.Count; } }
		
		#endregion

		public HandlersList(string id)
		{
			myId = id;
		}
		
		public IActionHandler GetHandler(int i)
		{
			if (i < 0 || i >= myHandlers.Count)
				return null;
			return (IActionHandler)myHandlers[i];
		}
		
		public void AddHandler(IActionHandler handler)
		{
			Logger.Assert (handler != null, "handler != null");
			if (myLockCount == 0)
				myHandlers.Add(handler);
			else
			{
				if (myAddHandlers == null)
					myAddHandlers = new System.Collections.ArrayList();
				myAddHandlers.Add(handler);
			}
		}
		
		public void RemoveHandler(IActionHandler handler)
		{
			Logger.Assert (myHandlers.Contains(handler), string.Format ("Error removing handler '{0}' from action '{1}'", handler, myId));
			if (myLockCount == 0)
				myHandlers.Remove(handler);
			else
			{
				if (myRemoveHandlers == null)
					myRemoveHandlers = new System.Collections.ArrayList();
				myRemoveHandlers.Add(handler);
			}
		}

		public void Lock()
		{
			myLockCount++;		
		}
		
		public void Release()
		{
			// Pending changes are applied only when the outermost lock is released. Removals go
			// before additions, so a handler that is removed and then added again under one lock
			// ends up in the list, at its end.
			if (myLockCount == 1)
			{
				if (myRemoveHandlers != null)
				{
					foreach(IActionHandler handler in myRemoveHandlers)
						myHandlers.Remove(handler);
					myRemoveHandlers = null;
				}
				if (myAddHandlers != null)
				{
					foreach(IActionHandler handler in myAddHandlers)
						myHandlers.Add(handler);
					myAddHandlers = null;
				}
			}
			myLockCount--;
		}
		
		/// <summary>
		/// This is true only while a removal of the handler is queued under a lock. After the
		/// outermost Release it is false.
		/// </summary>
		public bool IsRemoved(IActionHandler handler)
		{
			return (myRemoveHandlers != null && myRemoveHandlers.Contains(handler));
		}
		
	}
}
