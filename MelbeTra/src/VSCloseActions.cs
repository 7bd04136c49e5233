/*
 * Close Visual Studio document windows through the automation object, either all of them or all
 * but the active one, prompting to save changes.
 */
using JetBrains.MelbeTra.Actions;
using JetBrains.MelbeTra.Resources;
using JetBrains.MelbeTra.Shell.VS;

namespace MelbeTra
{
  internal class VSCloseAllAction : Action
  {
    public override string Description
    {
      get { return ResourcesMessages.GetActionCloseAll(); }
    }

    public override bool IsAvailable(IDataContext context)
    {
      return true;
    }

    public override void Execute(IDataContext invocationContext)
    {
      // Windows without a document are skipped. A failure to close one window is swallowed, so the
      // loop moves on to the rest.
      foreach (EnvDTE.Window w in VSConnectivity.ApplicationObject.Windows)
        if (w.Document != null)
          try
          {
            w.Close(EnvDTE.vsSaveChanges.vsSaveChangesPrompt);
          }
          catch {}         // ignore
    }
  }

  internal class VSCloseAllButThisAction : Action
  {
    public override string Description
    {
      get { return ResourcesMessages.GetActionCloseAllButThis(); }
    }

    public override bool IsAvailable(IDataContext context)
    {
      return true;
    }

    public override void Execute(IDataContext invocationContext)
    {
      // Each enumerated window is compared against the active one, and the active one is kept
      // open.
      EnvDTE.Window active_window = VSConnectivity.ApplicationObject.ActiveWindow;
      foreach (EnvDTE.Window w in VSConnectivity.ApplicationObject.Windows)
        if (w.Document != null && active_window != w)
          try
          {
            w.Close(EnvDTE.vsSaveChanges.vsSaveChangesPrompt);
          }
          catch {}         // ignore
    }
  }
}
