/*
 * Asks NantBuildManager to show all of its windows. The action is always available and ignores the
 * invocation context.
 */
using System;



using JetBrains.MelbeTra.Actions;


using JetBrains.MelbeTra.Services;

namespace MelbeTra
{
	
	internal class ShowWindowsAction : JetBrains.MelbeTra.Actions.Action
	{
		public override string Description
		{
			get
			{
				return "Show MelbeTra tool windows";
			}
		}

        public override bool IsAvailable(JetBrains.MelbeTra.Actions.IDataContext context)
        {
	        return true;
        }

        public override void Execute(JetBrains.MelbeTra.Actions.IDataContext invocationContext)
		{
			NantBuildManager.ShowAll();
		}
	}
}
