/*
 * Shows the tips display through the UI manager from an action that is available in every context.
 */
using System;

using JetBrains.MelbeTra.UI;

using JetBrains.MelbeTra.Actions;

namespace MelbeTra
{
	
	internal class ShowTipsAction : JetBrains.MelbeTra.Actions.Action
	{
		public override string Description
		{
			get
			{
				return "Show useful tips about MelbeTra features";
			}
		}

        public override bool IsAvailable(JetBrains.MelbeTra.Actions.IDataContext context)
        {
	        return true;
        }

        /// <summary>
        /// The context argument is not used.
        /// </summary>
        public override void Execute(IDataContext context)
		{
			UIManager.Instance.ShowTips(false);
		}
	}
}
