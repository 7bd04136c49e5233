using System;


using IDE.Toolwindows;

using JetBrains.MelbeTra.Actions;

using JetBrains.MelbeTra.CSharp.ToolWindows;
using JetBrains.MelbeTra.FxCop.Dialog;
using JetBrains.MelbeTra.FxCop.Processor;
using JetBrains.MelbeTra.FxCop.Properties;
using JetBrains.MelbeTra.FxCop.Utils;
using JetBrains.MelbeTra.InitialValue.ToolWindows;

using JetBrains.MelbeTra.Services;

namespace MelbeTra
{
	
	/// <summary>
	/// Always available. Execute delegates the showing of all tool windows to
	/// NantBuildManager.ShowAll.
	/// </summary>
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
