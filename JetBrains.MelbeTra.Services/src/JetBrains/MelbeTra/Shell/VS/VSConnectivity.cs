using System;
using System.Collections;
using EnvDTE;
using JetBrains.MelbeTra.UI;
using JetBrains.MelbeTra.UI.VS;
using Microsoft.VisualStudio.VSIP.Helper;

namespace JetBrains.MelbeTra.Shell.VS
{
  /// <summary>
  /// The add-in's link to its host: the host's automation object and the add-in object it was
  /// loaded as, the host's services, its windows and its commands. Set by Connect.OnConnection
  /// and Shell.InitVSModel, cleared when the add-in disconnects.
  /// </summary>
  public sealed class VSConnectivity
  {
    public delegate void VSCommandEventHandler(string commandName);

    private static _DTE ourApplicationObject;
    private static AddIn ourAddInInstance;
    // Command name -> the host's event source for that command, kept so its handlers stay attached.
    private static Hashtable ourCommandEvents = new Hashtable();

    private VSConnectivity()
    {}

    public static _DTE ApplicationObject
    {
      get { return ourApplicationObject; }
      set { ourApplicationObject = value; }
    }

    public static AddIn AddInInstance
    {
      get { return ourAddInInstance; }
      set { ourAddInInstance = value; }
    }

    public static void Init(_DTE applicationObject, AddIn addInInstance)
    {
      ourApplicationObject = applicationObject;
      ourAddInInstance = addInInstance;
    }

    public static void Clear()
    {
      ourCommandEvents.Clear();
      ourApplicationObject = null;
      ourAddInInstance = null;
    }

    /// <summary>
    /// The host names the add-in's commands "ProgID.CommandName".
    /// </summary>
    public static string VSCommandPrefix
    {
      get { return ourAddInInstance.ProgID; }
    }

    public static ServiceProvider GetServiceProvider()
    {
      return new ServiceProvider(ourApplicationObject);
    }

    public static object GetService(Type serviceType)
    {
      return GetServiceProvider().GetService(serviceType);
    }

    /// <summary>
    /// Wraps a host window by its kind: a text editor, the solution explorer, the class view, the
    /// object browser, or any other window.
    /// </summary>
    public static IWindow GetWindow(Window window)
    {
      if (window == null)
        return null;
      TextWindow textWindow = window.Object as TextWindow;
      if (textWindow != null)
        return new VSTextWindow(textWindow);
      string kind = window.ObjectKind;
      if (kind == Constants.vsWindowKindSolutionExplorer)
        return new VSSolutionExplorerWindow(window);
      if (kind == Constants.vsWindowKindClassView)
        return new VSClassViewWindow(window);
      if (kind == Constants.vsWindowKindObjectBrowser)
        return new VSObjectBrowserWindow(window);
      return new VSWindow(window);
    }

    public static string[] GetAllCommands()
    {
      ArrayList names = new ArrayList();
      foreach (EnvDTE.Command command in ourApplicationObject.Commands)
      {
        if (command.Name != null && command.Name.Length > 0)
          names.Add(command.Name);
      }
      return (string[]) names.ToArray(typeof (string));
    }

    /// <summary>
    /// Null when the host has no command of that name.
    /// </summary>
    public static EnvDTE.Command GetCommandByName(string commandName)
    {
      try
      {
        return ourApplicationObject.Commands.Item(commandName, -1);
      }
      catch (ArgumentException)
      {
        return null;
      }
    }

    public static void AddBeforeCommandAction(string commandName, VSCommandEventHandler handler)
    {
      CommandEvents events = GetCommandEvents(commandName);
      if (events != null)
        events.BeforeExecute += new _dispCommandEvents_BeforeExecuteEventHandler(new CommandEventForwarder(commandName, handler).BeforeExecute);
    }

    public static void AddAfterCommandAction(string commandName, VSCommandEventHandler handler)
    {
      CommandEvents events = GetCommandEvents(commandName);
      if (events != null)
        events.AfterExecute += new _dispCommandEvents_AfterExecuteEventHandler(new CommandEventForwarder(commandName, handler).AfterExecute);
    }

    private static CommandEvents GetCommandEvents(string commandName)
    {
      CommandEvents events = (CommandEvents) ourCommandEvents[commandName];
      if (events != null)
        return events;
      EnvDTE.Command command = GetCommandByName(commandName);
      if (command == null)
        return null;
      events = ourApplicationObject.Events.get_CommandEvents(command.Guid, command.ID);
      ourCommandEvents[commandName] = events;
      return events;
    }

    private class CommandEventForwarder
    {
      private string myCommandName;
      private VSCommandEventHandler myHandler;

      public CommandEventForwarder(string commandName, VSCommandEventHandler handler)
      {
        myCommandName = commandName;
        myHandler = handler;
      }

      public void BeforeExecute(string guid, int id, object customIn, object customOut, ref bool cancelDefault)
      {
        myHandler(myCommandName);
      }

      public void AfterExecute(string guid, int id, object customIn, object customOut)
      {
        myHandler(myCommandName);
      }
    }
  }
}
