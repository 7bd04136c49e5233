/*
 * Defines an action, described as testing the editor on a separate form, that is available in
 * every context.
 */
using JetBrains.MelbeTra.Actions;

namespace MelbeTra
{
	
	internal class TestEditorAction : JetBrains.MelbeTra.Actions.Action
	{
        public override string Description
		{
			get
			{
				return "Test editor on a separate form";
			}
		}

        public override bool IsAvailable(JetBrains.MelbeTra.Actions.IDataContext context)
        {
	        return true;
        }

        public override void Execute(JetBrains.MelbeTra.Actions.IDataContext invocationContext)
		{
            
		}
	}
}
