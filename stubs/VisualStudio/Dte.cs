// Stand-in for Visual Studio's automation root (EnvDTE.DTE): the commands, command bars, windows,
// solution, events and services the add-in, its core and its installer use. A plain host with no
// editor of its own: it keeps the state these objects stand for and runs commands by name.
using System;
using System.Collections;
using System.Windows.Forms;
using EnvDTE;
using Microsoft.Office.Core;

namespace VisualStudio
{
  public partial class Dte : EnvDTE.DTE, EnvDTE._DTE, System.IServiceProvider
  {
    private readonly Commands myCommands;
    private readonly Microsoft.Office.Core.CommandBars myCommandBars = new Microsoft.Office.Core.CommandBars();
    private readonly Windows myWindows;
    private readonly Solution mySolution;
    private readonly Events myEvents = new Events();
    private readonly SelectedItems mySelectedItems;
    private readonly StatusBar myStatusBar;
    private readonly UndoContext myUndoContext = new UndoContext();
    private readonly Hashtable myServices = new Hashtable();
    private readonly AddInCollection myAddIns = new AddInCollection();
    private readonly RunningDocumentTable myRunningDocuments;
    private readonly VsSolution myVsSolution;
    private Window myMainWindow;
    private Form myMainForm;
    private Window myActiveWindow;
    private bool myQuit;

    /// <summary>
    /// The menu bar holds the host's own menus; "Tools" is also a bar of its own, as in the host.
    /// </summary>
    public Dte()
    {
      myCommands = new Commands(this);
      myWindows = new Windows(this);
      mySolution = new Solution(this);
      mySelectedItems = new SelectedItems(this);
      myStatusBar = new StatusBar(this);
      Microsoft.Office.Core.CommandBar menuBar = myCommandBars.Add("MenuBar");
      foreach (string menu in new string[] {"&File", "&Edit", "&View", "&Project", "&Build", "&Tools", "&Window", "&Help"})
        menuBar.Controls.Add(new CommandBarPopup(menu), -1);
      myCommandBars.Add("Tools");
      AddService(typeof (Microsoft.VisualStudio.Shell.Interop.SVsUIShell), new UIShell(this));
      AddService(typeof (Microsoft.VisualStudio.TextManager.Interop.SVsTextManager), new TextManager());
      myRunningDocuments = new RunningDocumentTable(this);
      myVsSolution = new VsSolution(this);
      AddService(typeof (Microsoft.VisualStudio.Shell.Interop.SVsRunningDocumentTable), myRunningDocuments);
      AddService(typeof (Microsoft.VisualStudio.Shell.Interop.SVsSolution), myVsSolution);
      AddService(typeof (Microsoft.VisualStudio.Shell.Interop.SVsUIShellOpenDocument), new OpenDocument(this));
      AddService(typeof (EnvDTE.IVsExtensibility), new ExtensibilityService(this));
      AddService(typeof (Microsoft.VisualStudio.Shell.Interop.SVsTrackProjectDocuments), new TrackProjectDocuments());
      AddService(typeof (Microsoft.VisualStudio.Shell.Interop.SVsTaskList), new TaskList());
      AddService(typeof (Microsoft.VisualStudio.Shell.Interop.SVsQueryEditQuerySave), new QueryEditQuerySave());
    }

    /// <summary>
    /// The main window is a form of the host's process (so its handle is a real window).
    /// </summary>
    public Form MainForm
    {
      set
      {
        myMainForm = value;
        myMainWindow = new Window(this, "Microsoft Development Environment", Constants.vsWindowKindMainWindow, value);
        myWindows.Add(myMainWindow);
        myActiveWindow = myMainWindow;
      }
    }

    internal Form MainWindowForm
    {
      get { return myMainForm; }
    }

    public RunningDocumentTable RunningDocuments
    {
      get { return myRunningDocuments; }
    }

    internal VsSolution VsSolution
    {
      get { return myVsSolution; }
    }

    internal Windows WindowList
    {
      get { return myWindows; }
    }

    /// <summary>
    /// The document of the active window, if that is a document window.
    /// </summary>
    public EnvDTE.Document ActiveDocument
    {
      get { return myActiveWindow == null ? null : myActiveWindow.Document; }
    }

    /// <summary>
    /// Services the add-in asks the host for (GetService), by their service type.
    /// </summary>
    public void AddService(Type serviceType, object service)
    {
      myServices[serviceType] = service;
    }

    public object GetService(Type serviceType)
    {
      return myServices[serviceType];
    }

    public AddInCollection AddInsList
    {
      get { return myAddIns; }
    }

    public bool HasQuit
    {
      get { return myQuit; }
    }

    public EnvDTE.Commands Commands { get { return myCommands; } }
    public object CommandBars { get { return myCommandBars; } }
    public EnvDTE.Windows Windows { get { return myWindows; } }
    public EnvDTE.Window MainWindow { get { return myMainWindow; } }
    public EnvDTE.Window ActiveWindow { get { return myActiveWindow; } }
    public EnvDTE.Solution Solution { get { return mySolution; } }
    public EnvDTE.Events Events { get { return myEvents; } }
    internal Events EventsSource { get { return myEvents; } }
    public EnvDTE.SelectedItems SelectedItems { get { return mySelectedItems; } }
    public EnvDTE.StatusBar StatusBar { get { return myStatusBar; } }
    public EnvDTE.UndoContext UndoContext { get { return myUndoContext; } }
    public EnvDTE.AddIns AddIns { get { throw new NotImplementedException(); } }
    public string Name { get { return "Microsoft Development Environment"; } }
    public string Version { get { return "7.10"; } }
    public string FullName { get { return System.Windows.Forms.Application.ExecutablePath; } }
    public string RegistryRoot { get { return @"Software\Microsoft\VisualStudio\7.1"; } }
    public EnvDTE.vsIDEMode Mode { get { return vsIDEMode.vsIDEModeDesign; } }
    public bool SuppressUI { get { return false; } set { } }
    public bool UserControl { get { return true; } set { } }
    public EnvDTE.DTE DTE { get { return this; } }
    public EnvDTE.DTE Application { get { return this; } }

    internal void SetActiveWindow(Window window)
    {
      myActiveWindow = window;
    }

    /// <summary>
    /// Runs a command by its full name: the command's before-handlers, the command itself (an
    /// add-in's command goes to the add-in's Exec), then its after-handlers. An unknown name throws,
    /// as the host does.
    /// </summary>
    public void ExecuteCommand(string CommandName, string CommandArgs)
    {
      Command command = (Command) myCommands.Item(CommandName, -1);
      object customIn = CommandArgs, customOut = null;
      bool cancel = false;
      CommandEvents events = myEvents.FindCommandEvents(command.Guid, command.ID);
      if (events != null)
        events.RaiseBefore(command.Guid, command.ID, customIn, customOut, ref cancel);
      if (cancel)
        return;
      command.Execute(customIn);
      if (events != null)
        events.RaiseAfter(command.Guid, command.ID, customIn, customOut);
    }

    /// <summary>
    /// Closes the host: the add-ins are disconnected and the main window closed.
    /// </summary>
    public void Quit()
    {
      if (myQuit)
        return;
      myQuit = true;
      myAddIns.DisconnectAll(Extensibility.ext_DisconnectMode.ext_dm_HostShutdown);
      if (myMainWindow != null)
        myMainWindow.Close(vsSaveChanges.vsSaveChangesNo);
    }
  }

  /// <summary>
  /// The add-ins loaded into the host.
  /// </summary>
  public class AddInCollection
  {
    private readonly ArrayList myAddIns = new ArrayList();

    public void Add(AddIn addIn)
    {
      myAddIns.Add(addIn);
    }

    public AddIn Find(string progId)
    {
      foreach (AddIn addIn in myAddIns)
        if (addIn.ProgID == progId)
          return addIn;
      return null;
    }

    public void DisconnectAll(Extensibility.ext_DisconnectMode mode)
    {
      foreach (AddIn addIn in (ArrayList) myAddIns.Clone())
        addIn.Disconnect(mode);
    }
  }

  /// <summary>
  /// An add-in as the host knows it: its ProgID, the object that implements it, and whether it is
  /// connected. Setting Connected to false disconnects it.
  /// </summary>
  public partial class AddIn : EnvDTE.AddIn
  {
    private readonly Dte myDte;
    private readonly string myProgId;
    private readonly string myName;
    private object myObject;
    private bool myConnected;

    public AddIn(Dte dte, string progId, string name)
    {
      myDte = dte;
      myProgId = progId;
      myName = name;
      dte.AddInsList.Add(this);
    }

    public string ProgID { get { return myProgId; } }
    public string Name { get { return myName; } }
    public string Description { get { return myName; } set { } }
    public string Guid { get { return myObject == null ? null : "{" + myObject.GetType().GUID.ToString().ToUpper() + "}"; } }
    public string SatelliteDllPath { get { return null; } }
    public EnvDTE.DTE DTE { get { return myDte; } }

    public object Object
    {
      get { return myObject; }
      set { myObject = value; }
    }

    /// <summary>
    /// Connecting calls the add-in's OnConnection; disconnecting its OnDisconnection (as the
    /// user closing it).
    /// </summary>
    public bool Connected
    {
      get { return myConnected; }
      set
      {
        if (value == myConnected)
          return;
        if (value)
          Connect(Extensibility.ext_ConnectMode.ext_cm_AfterStartup);
        else
          Disconnect(Extensibility.ext_DisconnectMode.ext_dm_UserClosed);
      }
    }

    public void Connect(Extensibility.ext_ConnectMode mode)
    {
      Array custom = new object[0];
      myConnected = true;
      ((Extensibility.IDTExtensibility2) myObject).OnConnection(myDte, mode, this, ref custom);
    }

    /// <summary>
    /// An add-in may disconnect itself from inside OnConnection (its start failed), so a second
    /// disconnection does nothing.
    /// </summary>
    public void Disconnect(Extensibility.ext_DisconnectMode mode)
    {
      if (!myConnected)
        return;
      myConnected = false;
      Array custom = new object[0];
      ((Extensibility.IDTExtensibility2) myObject).OnDisconnection(mode, ref custom);
    }

    public void Remove()
    {
      Disconnect(Extensibility.ext_DisconnectMode.ext_dm_UserClosed);
    }
  }

  public partial class Events : EnvDTE.Events
  {
    private readonly Hashtable myCommandEvents = new Hashtable();
    private readonly BuildEvents myBuildEvents = new BuildEvents();
    private readonly SolutionEvents mySolutionEvents = new SolutionEvents();
    private readonly TextEditorEvents myTextEditorEvents = new TextEditorEvents();
    private readonly Hashtable myProjectItemsEvents = new Hashtable();

    /// <summary>
    /// The item events of the projects of one language, by the name the host gives them.
    /// </summary>
    public object GetObject(string Name)
    {
      if (Name != "CSharpProjectItemsEvents" && Name != "VBProjectItemsEvents")
        throw new ArgumentException("No events object " + Name, "Name");
      if (myProjectItemsEvents[Name] == null)
        myProjectItemsEvents[Name] = new ProjectItemsEvents();
      return myProjectItemsEvents[Name];
    }

    /// <summary>
    /// The event source of one command (guid, id); one per command, kept for later calls.
    /// </summary>
    public EnvDTE.CommandEvents get_CommandEvents(string Guid, int ID)
    {
      string key = Guid + ":" + ID;
      CommandEvents events = (CommandEvents) myCommandEvents[key];
      if (events == null)
      {
        events = new CommandEvents();
        myCommandEvents[key] = events;
      }
      return events;
    }

    internal CommandEvents FindCommandEvents(string guid, int id)
    {
      return (CommandEvents) myCommandEvents[guid + ":" + id];
    }

    /// <summary>
    /// The editor's events, of every document (the filter is not read).
    /// </summary>
    public EnvDTE.TextEditorEvents get_TextEditorEvents(EnvDTE.TextDocument TextDocumentFilter)
    {
      return myTextEditorEvents;
    }

    internal TextEditorEvents TextEditorEventsSource { get { return myTextEditorEvents; } }

    public EnvDTE.BuildEvents BuildEvents { get { return myBuildEvents; } }
    public EnvDTE.SolutionEvents SolutionEvents { get { return mySolutionEvents; } }

    internal SolutionEvents SolutionEventsSource { get { return mySolutionEvents; } }

    /// <summary>
    /// The item events of the project's language (Visual Basic's or C#'s).
    /// </summary>
    internal ProjectItemsEvents ItemsEventsOf(Project project)
    {
      return (ProjectItemsEvents) GetObject(string.Compare(project.Kind, "{F184B08F-C81C-45F6-A57F-5ABD9991F28F}", true) == 0 ? "VBProjectItemsEvents" : "CSharpProjectItemsEvents");
    }
  }

  public partial class CommandEvents : EnvDTE.CommandEvents
  {
    public event _dispCommandEvents_BeforeExecuteEventHandler BeforeExecute;
    public event _dispCommandEvents_AfterExecuteEventHandler AfterExecute;

    internal void RaiseBefore(string guid, int id, object customIn, object customOut, ref bool cancel)
    {
      if (BeforeExecute != null)
        BeforeExecute(guid, id, customIn, customOut, ref cancel);
    }

    internal void RaiseAfter(string guid, int id, object customIn, object customOut)
    {
      if (AfterExecute != null)
        AfterExecute(guid, id, customIn, customOut);
    }
  }

  public partial class BuildEvents : EnvDTE.BuildEvents
  {
    public event _dispBuildEvents_OnBuildBeginEventHandler OnBuildBegin;
    public event _dispBuildEvents_OnBuildDoneEventHandler OnBuildDone;
    public event _dispBuildEvents_OnBuildProjConfigBeginEventHandler OnBuildProjConfigBegin;
    public event _dispBuildEvents_OnBuildProjConfigDoneEventHandler OnBuildProjConfigDone;
  }

  /// <summary>
  /// Told after each edit of a document's text: the points where the changed text starts and ends.
  /// </summary>
  public class TextEditorEvents : EnvDTE.TextEditorEvents
  {
    public event _dispTextEditorEvents_LineChangedEventHandler LineChanged;

    internal void RaiseLineChanged(string text, int start, int end)
    {
      if (LineChanged != null)
        LineChanged(new TextPoint(text, start), new TextPoint(text, end), 0);
    }
  }

  public class ProjectItemsEvents : EnvDTE.ProjectItemsEvents
  {
    public event _dispProjectItemsEvents_ItemAddedEventHandler ItemAdded;
    public event _dispProjectItemsEvents_ItemRemovedEventHandler ItemRemoved;
    public event _dispProjectItemsEvents_ItemRenamedEventHandler ItemRenamed;

    internal void RaiseItemAdded(EnvDTE.ProjectItem item)
    {
      if (ItemAdded != null)
        ItemAdded(item);
    }

    internal void RaiseItemRemoved(ProjectItem item)
    {
      if (ItemRemoved != null)
        ItemRemoved(item);
    }

    internal void RaiseItemRenamed(ProjectItem item, string oldName)
    {
      if (ItemRenamed != null)
        ItemRenamed(item, oldName);
    }
  }

  public partial class SolutionEvents : EnvDTE.SolutionEvents
  {
    public event _dispSolutionEvents_OpenedEventHandler Opened;
    public event _dispSolutionEvents_BeforeClosingEventHandler BeforeClosing;
    public event _dispSolutionEvents_AfterClosingEventHandler AfterClosing;
    public event _dispSolutionEvents_QueryCloseSolutionEventHandler QueryCloseSolution;
    public event _dispSolutionEvents_RenamedEventHandler Renamed;
    public event _dispSolutionEvents_ProjectAddedEventHandler ProjectAdded;
    public event _dispSolutionEvents_ProjectRemovedEventHandler ProjectRemoved;
    public event _dispSolutionEvents_ProjectRenamedEventHandler ProjectRenamed;

    internal void RaiseOpened()
    {
      if (Opened != null)
        Opened();
    }

    internal void RaiseBeforeClosing()
    {
      if (BeforeClosing != null)
        BeforeClosing();
    }

    internal void RaiseAfterClosing()
    {
      if (AfterClosing != null)
        AfterClosing();
    }
  }

  /// <summary>
  /// The items selected in the host's solution explorer: a tree of the solution's projects and
  /// their items at the side of the main window.
  /// </summary>
  public partial class SelectedItems : EnvDTE.SelectedItems
  {
    private readonly Dte myDte;
    private readonly ArrayList myItems = new ArrayList();
    private Window mySolutionExplorer;
    private TreeView myTree;

    public SelectedItems(Dte dte)
    {
      myDte = dte;
    }

    /// <summary>
    /// The user selects these projects and project items in the solution explorer, which takes
    /// the focus and becomes the active window.
    /// </summary>
    public void Select(params object[] projectsOrItems)
    {
      if (myTree == null)
      {
        myTree = new TreeView();
        myTree.Dock = DockStyle.Right;
        myTree.Width = 160;
        myTree.HideSelection = false;
        if (myDte.MainWindowForm != null)
          myDte.MainWindowForm.Controls.Add(myTree);
        mySolutionExplorer = new Window(myDte, "Solution Explorer", Constants.vsWindowKindSolutionExplorer, myTree);
        myDte.WindowList.Add(mySolutionExplorer);
      }
      myItems.Clear();
      foreach (object item in projectsOrItems)
        myItems.Add(new SelectedItem(this, item));
      myTree.Nodes.Clear();
      foreach (Project project in myDte.Solution.Projects)
        AddNode(myTree.Nodes, project, project.Name, project.ProjectItems);
      myTree.ExpandAll();
      mySolutionExplorer.Activate();
      myTree.Focus();
    }

    private void AddNode(TreeNodeCollection nodes, object item, string name, EnvDTE.ProjectItems subItems)
    {
      TreeNode node = nodes.Add(name);
      node.Tag = item;
      foreach (SelectedItem selected in myItems)
        if (selected.Item == item)
          myTree.SelectedNode = node;
      foreach (ProjectItem subItem in subItems)
        AddNode(node.Nodes, subItem, subItem.Name, subItem.ProjectItems);
    }

    public int Count { get { return myItems.Count; } }
    public bool MultiSelect { get { return myItems.Count > 1; } }
    public EnvDTE.DTE DTE { get { return myDte; } }
    public EnvDTE.DTE Parent { get { return myDte; } }

    public EnvDTE.SelectedItem Item(object index)
    {
      return (EnvDTE.SelectedItem) myItems[(int) index - 1];
    }

    public IEnumerator GetEnumerator()
    {
      return myItems.GetEnumerator();
    }
  }

  /// <summary>
  /// A project or a project item selected in the solution explorer.
  /// </summary>
  public partial class SelectedItem : EnvDTE.SelectedItem
  {
    private readonly SelectedItems myCollection;
    private readonly object myItem;

    public SelectedItem(SelectedItems collection, object item)
    {
      myCollection = collection;
      myItem = item;
    }

    internal object Item { get { return myItem; } }
    public EnvDTE.SelectedItems Collection { get { return myCollection; } }
    public EnvDTE.DTE DTE { get { return myCollection.DTE; } }
    public EnvDTE.Project Project { get { return myItem as EnvDTE.Project; } }
    public EnvDTE.ProjectItem ProjectItem { get { return myItem as EnvDTE.ProjectItem; } }
    public string Name { get { return myItem is EnvDTE.Project ? ((EnvDTE.Project) myItem).Name : ((EnvDTE.ProjectItem) myItem).Name; } }
  }

  /// <summary>
  /// The host's undo context, which groups the edits made while it is open into one undo step; the
  /// stand-in's editor keeps no undo, so it only knows whether it is open.
  /// </summary>
  public partial class UndoContext : EnvDTE.UndoContext
  {
    private bool myIsOpen;

    public void Open(string Name, bool Strict)
    {
      if (myIsOpen)
        throw new InvalidOperationException("An undo context is already open");
      myIsOpen = true;
    }

    public void Close()
    {
      myIsOpen = false;
    }

    public bool IsOpen { get { return myIsOpen; } }
  }
}
