/*
 * Connects a product to Visual Studio by building and starting the shell from the descriptor found
 * in the add-in's own assembly, and by shutting it down and releasing it on disconnection. The
 * host's command queries and executions go to the shell's action manager, keyed by the text after
 * the command's first dot. While startup runs, status queries report every command as unhandled.
 */
using System;
using System.Reflection;

using EnvDTE;

using JetBrains.MelbeTra.Actions;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Shell.VS;
using JetBrains.MelbeTra.Util;
using JetBrains.VSAddin.Customization;

namespace JetBrains.VSAddin
{
  /// <summary>
  /// The add-in class that Visual Studio loads for a product built on the add-in's shell: it starts
  /// the one shell with the descriptor that the class implementing IAddInDescriptor in its assembly
  /// gives (product, licence, assembly list), and hands the host's commands to the shell's actions.
  /// A refused licence disconnects it, as the add-in's own Connect does.
  /// </summary>
  public abstract class AbstractAddIn : Extensibility.IDTExtensibility2, IDTCommandTarget
  {
    private IAddInDescriptor myDescriptor;
    private bool myIsStartupInProgress;

    public IAddInDescriptor Descriptor
    {
      get
      {
        // The scan is lazy, and if no class matches, the result stays null and every access scans
        // again.
        if (myDescriptor == null)
        {
          foreach (Type type in GetType().Assembly.GetTypes())
          {
            // Interfaces count as abstract, so only concrete classes match. With several matches,
            // the last one enumerated wins, and each needs a public parameterless constructor.
            if (!type.IsAbstract && typeof (IAddInDescriptor).IsAssignableFrom(type))
              myDescriptor = (IAddInDescriptor) Activator.CreateInstance(type);
          }
        }
        return myDescriptor;
      }
    }

    public void OnConnection(object application, Extensibility.ext_ConnectMode connectMode, object addInInst, ref Array custom)
    {
      myIsStartupInProgress = true;
      try
      {
        // A null Descriptor throws here, and the general catch below logs it.
        ApplicationDescriptor descriptor = Descriptor.InitApplicationDescriptor(new CommandLine(new string[0]));
        Shell.InitVSModel((_DTE) application, (AddIn) addInInst, descriptor);
        Shell.Instance.Startup();
      }
      catch (LicenseCheckFailureException)
      {
        // A refused licence tears down the shell, if one exists, through the same path the host
        // uses.
        Array none = null;
        OnDisconnection(Extensibility.ext_DisconnectMode.ext_dm_UserClosed, ref none);
      }
      catch (Exception ex)
      {
        Logger.LogException(ex);
      }
      finally
      {
        myIsStartupInProgress = false;
      }
    }

    public void OnDisconnection(Extensibility.ext_DisconnectMode disconnectMode, ref Array custom)
    {
      try
      {
        // Nothing happens without a shell; otherwise the shell is shut down before it is released,
        // and the host link is cleared last.
        if (Shell.Instance != null)
        {
          Shell.Instance.Shutdown();
          Shell.Release();
          VSConnectivity.Clear();
        }
      }
      catch (Exception ex)
      {
        Logger.LogException(ex);
      }
    }

    public void OnAddInsUpdate(ref Array custom)
    {
    }

    public void OnStartupComplete(ref Array custom)
    {
    }

    public void OnBeginShutdown(ref Array custom)
    {
    }

    /// <summary>
    /// The shell's action manager; null while no shell runs.
    /// </summary>
    private static IActionManager ActionManager
    {
      get { return Shell.Instance == null ? null : (IActionManager) Shell.Instance.GetComponent(typeof (IActionManager)); }
    }

    /// <summary>
    /// A host command is named "&lt;prefix&gt;.&lt;action id&gt;".
    /// </summary>
    private static string GetActionID(string commandName)
    {
      int dot = commandName.IndexOf('.');
      // "Prefix.RunTests" gives "RunTests", "A.B.C" gives "B.C", and a name with no dot gives
      // null.
      return dot < 0 ? null : commandName.Substring(dot + 1);
    }

    public void QueryStatus(string commandName, vsCommandStatusTextWanted neededText, ref vsCommandStatus status, ref object commandText)
    {
      // Requests for name or status text return with status untouched.
      if (neededText != vsCommandStatusTextWanted.vsCommandStatusTextWantedNone)
        return;
      UIStatus uiStatus = UIStatus.Unhandled;
      IActionManager actionManager = ActionManager;
      if (!myIsStartupInProgress && actionManager != null)
        uiStatus = actionManager.GetActionUIStatusInCurrentContext(GetActionID(commandName));
      // For example, no shell or a startup in progress gives Unhandled, so the command becomes
      // Supported, Invisible and Unsupported, while Enabled alone gives Supported and Enabled.
      status |= vsCommandStatus.vsCommandStatusSupported;
      if ((uiStatus & UIStatus.Unhandled) == UIStatus.Unhandled)
        status |= vsCommandStatus.vsCommandStatusInvisible | vsCommandStatus.vsCommandStatusUnsupported;
      if ((uiStatus & UIStatus.Enabled) == UIStatus.Enabled)
        status |= vsCommandStatus.vsCommandStatusEnabled;
    }

    public void Exec(string commandName, vsCommandExecOption executeOption, ref object varIn, ref object varOut, ref bool handled)
    {
      handled = false;
      IActionManager actionManager = ActionManager;
      // Only the default execute option with a live shell can set handled to true.
      if (executeOption == vsCommandExecOption.vsCommandExecOptionDoDefault && actionManager != null)
        handled = actionManager.ExecuteActionInCurrentContext(GetActionID(commandName));
    }
  }
}
