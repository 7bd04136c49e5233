// Stand-in for Visual Studio's named commands (EnvDTE.Commands, EnvDTE.Command): the host's own
// commands and the ones add-ins add, their key bindings, their buttons on command bars, and
// running a command (an add-in's command is asked of the add-in through IDTCommandTarget).
using System;
using System.Collections;
using EnvDTE;
using Microsoft.Office.Core;

namespace VisualStudio
{
  public partial class Commands : EnvDTE.Commands
  {
    private readonly Dte myDte;
    private readonly ArrayList myCommands = new ArrayList();
    private readonly Hashtable myGroupGuids = new Hashtable();

    /// <summary>
    /// The host's own commands that the add-in runs through ExecuteCommand.
    /// </summary>
    public Commands(Dte dte)
    {
      myDte = dte;
      foreach (string name in new string[] {"Edit.CompleteWord", "Edit.ParameterInfo", "Edit.SelectCurrentWord", "Window.CloseAllDocuments", "Build.BuildSolution", "Build.Cancel", "File.SaveAll"})
        Add(new Command(this, name, name.Substring(name.IndexOf('.') + 1), null, null));
    }

    public Dte Dte
    {
      get { return myDte; }
    }

    public int Count { get { return myCommands.Count; } }
    public EnvDTE.DTE DTE { get { return myDte; } }
    public EnvDTE.DTE Parent { get { return myDte; } }

    /// <summary>
    /// Commands of one group (the text before the last dot) share a GUID; IDs count up from 1.
    /// </summary>
    private void Add(Command command)
    {
      string group = command.Name.Substring(0, command.Name.LastIndexOf('.'));
      string guid = (string) myGroupGuids[group];
      if (guid == null)
      {
        guid = "{" + System.Guid.NewGuid().ToString().ToUpper() + "}";
        myGroupGuids[group] = guid;
      }
      command.SetId(guid, myCommands.Count + 1);
      myCommands.Add(command);
    }

    internal void Remove(Command command)
    {
      myCommands.Remove(command);
    }

    /// <summary>
    /// By full name (in any letter case) or by one-based position; a command that is not there
    /// throws ArgumentException.
    /// </summary>
    public EnvDTE.Command Item(object index, int ID)
    {
      if (index is int)
      {
        int position = (int) index;
        if (position < 1 || position > myCommands.Count)
          throw new ArgumentException("No command at " + position);
        return (Command) myCommands[position - 1];
      }
      string name = index as string;
      foreach (Command command in myCommands)
        if (string.Compare(command.Name, name, true) == 0)
          return command;
      throw new ArgumentException("No command named " + name);
    }

    public IEnumerator GetEnumerator()
    {
      return ((ArrayList) myCommands.Clone()).GetEnumerator();
    }

    /// <summary>
    /// The add-in's command is named "ProgID.Name"; adding one that exists throws ArgumentException.
    /// </summary>
    public EnvDTE.Command AddNamedCommand(EnvDTE.AddIn AddInInstance, string Name, string ButtonText, string Tooltip, bool MSOButton, int Bitmap, ref object[] ContextUIGUIDs, int vsCommandDisabledFlagsValue)
    {
      string fullName = AddInInstance.ProgID + "." + Name;
      foreach (Command existing in myCommands)
        if (string.Compare(existing.Name, fullName, true) == 0)
          throw new ArgumentException("A command named " + fullName + " exists");
      Command command = new Command(this, fullName, ButtonText, Tooltip, (AddIn) AddInInstance);
      Add(command);
      return command;
    }

    /// <summary>
    /// Without a parent the bar is a bar of its own; with one it opens from a new popup control of
    /// the parent at the position.
    /// </summary>
    public object AddCommandBar(string Name, vsCommandBarType Type, object CommandBarParent, int Position)
    {
      Microsoft.Office.Core.CommandBar parent = CommandBarParent as Microsoft.Office.Core.CommandBar;
      if (parent == null)
        return ((Microsoft.Office.Core.CommandBars) myDte.CommandBars).Add(Name);
      CommandBarPopup popup = new CommandBarPopup(Name);
      parent.Controls.Add(popup, Position);
      return popup.CommandBar;
    }

    public void RemoveCommandBar(object CommandBar)
    {
      Microsoft.Office.Core.CommandBar bar = (Microsoft.Office.Core.CommandBar) CommandBar;
      CommandBarPopup popup = bar.Parent as CommandBarPopup;
      if (popup != null)
        popup.Delete(null);
      else
        ((Microsoft.Office.Core.CommandBars) myDte.CommandBars).Remove(bar);
    }

    public void Raise(string Guid, int ID, ref object CustomIn, ref object CustomOut)
    {
      foreach (Command command in myCommands)
        if (command.Guid == Guid && command.ID == ID)
        {
          myDte.ExecuteCommand(command.Name, CustomIn as string);
          return;
        }
      throw new ArgumentException("No command " + Guid + ":" + ID);
    }
  }

  public partial class Command : EnvDTE.Command
  {
    private readonly Commands myCommands;
    private readonly string myName;
    private readonly string myButtonText;
    private readonly string myTooltip;
    private readonly AddIn myAddIn;
    private string myGuid;
    private int myId;
    private object[] myBindings = new object[0];
    private int myExecutionCount;

    public Command(Commands commands, string name, string buttonText, string tooltip, AddIn addIn)
    {
      myCommands = commands;
      myName = name;
      myButtonText = buttonText;
      myTooltip = tooltip;
      myAddIn = addIn;
    }

    internal void SetId(string guid, int id)
    {
      myGuid = guid;
      myId = id;
    }

    public string Name { get { return myName; } }
    public string LocalizedName { get { return myName; } }
    public string Guid { get { return myGuid; } }
    public int ID { get { return myId; } }
    public string ButtonText { get { return myButtonText; } }
    public string Tooltip { get { return myTooltip; } }
    public EnvDTE.DTE DTE { get { return myCommands.Dte; } }
    public EnvDTE.Commands Collection { get { return myCommands; } }

    /// <summary>
    /// How often the command ran (for the host's own commands, which do nothing else here).
    /// </summary>
    public int ExecutionCount
    {
      get { return myExecutionCount; }
    }

    /// <summary>
    /// The key bindings, each "Scope::Keys"; set as one string or an array of them.
    /// </summary>
    public object Bindings
    {
      get { return myBindings.Clone(); }
      set
      {
        if (value is string)
          myBindings = new object[] {value};
        else
          myBindings = (object[]) ((object[]) value).Clone();
      }
    }

    /// <summary>
    /// An add-in's command is available as its add-in answers; the host's own always are.
    /// </summary>
    public bool IsAvailable
    {
      get { return (QueryStatus() & vsCommandStatus.vsCommandStatusEnabled) != 0; }
    }

    public vsCommandStatus QueryStatus()
    {
      if (myAddIn == null)
        return vsCommandStatus.vsCommandStatusSupported | vsCommandStatus.vsCommandStatusEnabled;
      if (!myAddIn.Connected)
        return vsCommandStatus.vsCommandStatusUnsupported;
      vsCommandStatus status = 0;
      object text = null;
      ((IDTCommandTarget) myAddIn.Object).QueryStatus(myName, vsCommandStatusTextWanted.vsCommandStatusTextWantedNone, ref status, ref text);
      return status;
    }

    /// <summary>
    /// The host asks the add-in for the state first and runs only an enabled command; it returns
    /// whether the add-in handled it.
    /// </summary>
    public bool Execute(object customIn)
    {
      if (myAddIn == null)
      {
        myExecutionCount++;
        return true;
      }
      if (!IsAvailable)
        return false;
      object varIn = customIn, varOut = null;
      bool handled = false;
      ((IDTCommandTarget) myAddIn.Object).Exec(myName, vsCommandExecOption.vsCommandExecOptionDoDefault, ref varIn, ref varOut, ref handled);
      if (handled)
        myExecutionCount++;
      return handled;
    }

    public void Delete()
    {
      myCommands.Remove(this);
    }

    /// <summary>
    /// Puts a button for this command on the bar at the one-based position.
    /// </summary>
    public object AddControl(object Owner, int Position)
    {
      CommandBarButton button = new CommandBarButton(myButtonText);
      ((Microsoft.Office.Core.CommandBar) Owner).Controls.Add(button, Position);
      return button;
    }
  }
}
