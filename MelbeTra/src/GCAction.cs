/*
 * Forces a full garbage collection from an action that is always available, then clears the status
 * bar.
 */
using System;

using JetBrains.MelbeTra.Shell;

using JetBrains.MelbeTra.Actions;

namespace MelbeTra
{
	
	internal class GCAction : JetBrains.MelbeTra.Actions.Action
	{
		public GCAction()
		{
		}

		public override string Description
		{
			get
			{
				return "Invoke garbage collector";
			}
		}

        public override bool IsAvailable(JetBrains.MelbeTra.Actions.IDataContext context)
        {
	        return true;
        }

        public override void Execute(JetBrains.MelbeTra.Actions.IDataContext invocationContext)
		{
			GC.Collect();
			// Waiting for finalizers and then collecting again also reclaims objects that stayed
			// alive only until their finalizers ran.
			GC.WaitForPendingFinalizers();
			GC.Collect();
    
			StatusBar.GetInstance().Clear();
		}
	}
}
