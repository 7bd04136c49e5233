/*
 * Declares an abstract action manager. Every operation is left to a subclass: looking up,
 * registering and running actions by ID, reporting their UI status, managing shortcuts, and the
 * startup, init and dispose hooks. The static Instance property creates nothing; it asks the
 * current shell for its IActionManager component.
 */
using JetBrains.MelbeTra.Actions;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Util;
using Action = JetBrains.MelbeTra.Actions.Action;

namespace MelbeTra
{
    internal abstract class ActionManager : IActionManager
    {
        public abstract Action GetActionByID(string actionID);
        public abstract void RegisterAction(string actionID, Action action);
        public abstract void UnRegisterAction(string actionID);
        public abstract bool ExecuteActionInCurrentContext(string actionID);
        public abstract UIStatus GetActionUIStatusInCurrentContext(string actionID);
        public abstract bool ExecuteAction(string actionID, IDataContext dataContext);

        public abstract void SetShortcuts();
        public abstract bool SetShortcut(string actionID, Shortcut shortcut);
        public abstract Shortcut GetShortcut(string actionID);

        public abstract void OnShellStartup();
        public abstract void Init();
        public abstract void Dispose();
        public static IActionManager Instance
        {
            get 
            {
                IShell shell = Shell.Instance;
                // With no shell there is nothing to ask for the component, so the failed assertion
                // is logged and callers get null back and must handle it.
                if (shell == null) 
                {
                    Logger.Assert(false, "Ask for action manager while shell == null");
                    return null;
                }
                return (IActionManager)shell.GetComponent(typeof(IActionManager));
            }
        }
    }
}
