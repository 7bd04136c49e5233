/*
 * Closes whichever find-results window the find windows manager reports as current, through an
 * action offered in every context with an empty description. Execute asks UIManager for the
 * manager, reads its current window and closes only that window.
 */
using JetBrains.MelbeTra.Actions;
using JetBrains.MelbeTra.UI;

namespace MelbeTra
{
    public class CloseFindResultsAction : JetBrains.MelbeTra.Actions.Action {
                
        public CloseFindResultsAction() {
        }

        
        public override string Description
        {
              
            get { return ""; }
        }

        
        public override bool IsAvailable(JetBrains.MelbeTra.Actions.IDataContext context)
        {
            return true;
        }

        
        public override void Execute(JetBrains.MelbeTra.Actions.IDataContext invocationContext)
        {
            JetBrains.MelbeTra.IDE.Search.FindResults.IFindWindowsManager manager = UIManager.Instance.FindWindowsManager;

            JetBrains.MelbeTra.IDE.Search.FindResults.IFindResultWindow currentWindow = manager.CurrentWindow;
            // With no current window there is nothing to close, so the action does nothing instead
            // of passing null to CloseWindow.
            if (currentWindow != null)
            {
                manager.CloseWindow(currentWindow);
            }
        }
    }
}
