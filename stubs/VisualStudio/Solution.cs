// Stand-in for Visual Studio's solution model (EnvDTE.Solution, Projects, Project, ProjectItems,
// ProjectItem, Globals, ConfigurationManager, Configuration, OutputGroups, OutputGroup): a solution
// read from a .sln file on disk, its projects read from their project files (the files they compile
// and hold, in their folders, linked files in the folders their Link names; the file a build writes),
// files and folders added to a project, removed and renamed (the project file written anew each
// time), and the solution's globals.
using System;
using System.Collections;
using System.IO;
using System.Text.RegularExpressions;
using System.Xml;
using EnvDTE;

namespace VisualStudio
{
  public partial class Solution : EnvDTE.Solution
  {
    // Project("{kind}") = "Name", "path", "{guid}"
    private static readonly Regex ourProjectLine = new Regex("^Project\\(\"(?<kind>[^\"]*)\"\\)\\s*=\\s*\"(?<name>[^\"]*)\",\\s*\"(?<path>[^\"]*)\"");
    // name = value, inside GlobalSection(ExtensibilityGlobals)
    private static readonly Regex ourGlobalLine = new Regex("^\\s*(?<name>[^=\\s]+)\\s*=\\s*(?<value>.*)$");

    private readonly Dte myDte;
    private readonly Projects myProjects;
    private Globals myGlobals;
    private string myFullName = "";
    private bool myIsOpen;

    public Solution(Dte dte)
    {
      myDte = dte;
      myProjects = new Projects(this);
      myGlobals = new Globals(this);
    }

    public EnvDTE.DTE DTE { get { return myDte; } }
    public EnvDTE.DTE Parent { get { return myDte; } }
    public string FullName { get { return myFullName; } }
    public string FileName { get { return myFullName; } }
    public bool IsOpen { get { return myIsOpen; } }
    public EnvDTE.Projects Projects { get { return myProjects; } }
    public int Count { get { return myProjects.Count; } }
    public EnvDTE.Globals Globals { get { return myGlobals; } }
    public bool Saved { get { return true; } set { } }

    public EnvDTE.Project Item(object index)
    {
      return myProjects.Item(index);
    }

    public IEnumerator GetEnumerator()
    {
      return myProjects.GetEnumerator();
    }

    /// <summary>
    /// Reads the .sln: each Project line names a project file, read in its turn; the lines of the
    /// ExtensibilityGlobals section become the solution's globals. An open solution is closed first.
    /// </summary>
    public void Open(string FileName)
    {
      if (myIsOpen)
        Close(false);
      string path = Path.GetFullPath(ToLocalPath(FileName));
      string folder = Path.GetDirectoryName(path);
      bool inGlobals = false;
      foreach (string line in File.ReadAllLines(path))
      {
        Match project = ourProjectLine.Match(line);
        if (project.Success)
        {
          string projectPath = Path.Combine(folder, ToLocalPath(project.Groups["path"].Value));
          myProjects.Add(new Project(this, project.Groups["name"].Value, projectPath, project.Groups["path"].Value, project.Groups["kind"].Value));
          continue;
        }
        string trimmed = line.Trim();
        if (trimmed.StartsWith("GlobalSection(ExtensibilityGlobals)"))
          inGlobals = true;
        else if (trimmed == "EndGlobalSection")
          inGlobals = false;
        else if (inGlobals)
        {
          Match global = ourGlobalLine.Match(trimmed);
          if (global.Success)
          {
            myGlobals.set_VariableValue(global.Groups["name"].Value, global.Groups["value"].Value);
            myGlobals.set_VariablePersists(global.Groups["name"].Value, true);
          }
        }
      }
      myFullName = path;
      myIsOpen = true;
      myDte.EventsSource.SolutionEventsSource.RaiseOpened();
      myDte.VsSolution.RaiseAfterOpen();
    }

    /// <summary>
    /// The open documents close first (unsaved changes are dropped, as nobody answers the prompt).
    /// </summary>
    public void Close(bool SaveFirst)
    {
      if (!myIsOpen)
        return;
      foreach (DocumentFrame document in myDte.RunningDocuments.Documents)
        document.CloseFrame((uint) Microsoft.VisualStudio.Shell.Interop.__FRAMECLOSE.FRAMECLOSE_NoSave);
      myDte.EventsSource.SolutionEventsSource.RaiseBeforeClosing();
      myDte.VsSolution.RaiseBeforeClose();
      myProjects.Clear();
      myGlobals = new Globals(this);
      myFullName = "";
      myIsOpen = false;
      myDte.EventsSource.SolutionEventsSource.RaiseAfterClosing();
      myDte.VsSolution.RaiseAfterClose();
    }

    /// <summary>
    /// A new empty solution named Name in the folder Destination (written when saved, which this
    /// host does not do).
    /// </summary>
    public void Create(string Destination, string Name)
    {
      if (myIsOpen)
        Close(false);
      myFullName = Path.Combine(ToLocalPath(Destination), Name + ".sln");
      myIsOpen = true;
      myDte.EventsSource.SolutionEventsSource.RaiseOpened();
    }

    public EnvDTE.Project AddFromFile(string FileName, bool Exclusive)
    {
      string path = Path.GetFullPath(ToLocalPath(FileName));
      Project project = new Project(this, Path.GetFileNameWithoutExtension(path), path, path, "");
      myProjects.Add(project);
      return project;
    }

    public void Remove(EnvDTE.Project proj)
    {
      myProjects.Remove((Project) proj);
    }

    /// <summary>
    /// The item of any project whose file has this full path (in any letter case), or null.
    /// </summary>
    public EnvDTE.ProjectItem FindProjectItem(string FileName)
    {
      string path = Path.GetFullPath(ToLocalPath(FileName));
      foreach (Project project in myProjects)
      {
        ProjectItem item = project.Items.Find(path);
        if (item != null)
          return item;
      }
      return null;
    }

    internal static string ToLocalPath(string path)
    {
      return path.Replace('\\', Path.DirectorySeparatorChar);
    }
  }

  public partial class Projects : EnvDTE.Projects
  {
    private readonly Solution mySolution;
    private readonly ArrayList myProjects = new ArrayList();

    public Projects(Solution solution)
    {
      mySolution = solution;
    }

    internal void Add(Project project) { myProjects.Add(project); }
    internal void Remove(Project project) { myProjects.Remove(project); }
    internal void Clear() { myProjects.Clear(); }

    public int Count { get { return myProjects.Count; } }
    public EnvDTE.DTE DTE { get { return mySolution.DTE; } }
    public EnvDTE.DTE Parent { get { return mySolution.DTE; } }
    public string Kind { get { return Constants.vsProjectsKindSolution; } }

    /// <summary>
    /// By one-based position, by name or by unique name; a project that is not there throws
    /// ArgumentException.
    /// </summary>
    public EnvDTE.Project Item(object index)
    {
      if (index is int)
      {
        int position = (int) index;
        if (position < 1 || position > myProjects.Count)
          throw new ArgumentException("No project at " + position);
        return (Project) myProjects[position - 1];
      }
      foreach (Project project in myProjects)
        if (project.Name == (string) index || project.UniqueName == (string) index)
          return project;
      throw new ArgumentException("No project " + index);
    }

    public IEnumerator GetEnumerator()
    {
      return ((ArrayList) myProjects.Clone()).GetEnumerator();
    }
  }

  public partial class Project : EnvDTE.Project
  {
    private readonly Solution mySolution;
    private readonly string myFullName;
    private readonly string myUniqueName;
    private readonly string myKind;
    private readonly ProjectItems myItems;
    private readonly Hierarchy myHierarchy;
    private readonly LangProject myLangProject;
    private string myName;
    private string myOutputPath = "bin\\Debug\\";
    private string myAssemblyName;

    /// <summary>
    /// Reads the project file's items: the Include of each item of an ItemGroup (MSBuild), or the
    /// RelPath of each File (the older format), and its references (Reference, ProjectReference);
    /// and where a build writes the project's assembly (OutputPath, AssemblyName).
    /// A project file that is missing gives no items.
    /// </summary>
    public Project(Solution solution, string name, string fullName, string uniqueName, string kind)
    {
      mySolution = solution;
      myName = name;
      myFullName = fullName;
      myUniqueName = uniqueName;
      myKind = kind;
      myItems = new ProjectItems(this, null);
      myHierarchy = new Hierarchy(this);
      myLangProject = new LangProject(this);
      myAssemblyName = name;
      if (!File.Exists(fullName))
        return;
      XmlDocument document = new XmlDocument();
      document.Load(fullName);
      string folder = Path.GetDirectoryName(fullName);
      foreach (XmlElement element in document.GetElementsByTagName("*"))
      {
        string relativePath = null;
        if (element.LocalName == "Reference" || element.LocalName == "ProjectReference")
          myLangProject.ReferenceList.Add(folder, element);
        else if (element.ParentNode != null && element.ParentNode.LocalName == "ItemGroup" && element.HasAttribute("Include"))
          relativePath = element.GetAttribute("Include");
        else if (element.LocalName == "File" && element.HasAttribute("RelPath"))
          relativePath = element.GetAttribute("RelPath");
        else if (element.LocalName == "OutputPath")
          myOutputPath = element.InnerText;
        else if (element.LocalName == "AssemblyName")
          myAssemblyName = element.InnerText;
        if (relativePath == null || relativePath.IndexOf('*') >= 0 || relativePath.IndexOf('$') >= 0)
          continue;
        XmlElement link = element["Link", element.NamespaceURI];
        string path = Path.GetFullPath(Path.Combine(folder, Solution.ToLocalPath(relativePath)));
        myItems.AddFile(folder, Solution.ToLocalPath(link == null ? relativePath : link.InnerText), link == null ? null : path);
      }
    }

    internal string Folder
    {
      get { return Path.GetDirectoryName(myFullName); }
    }

    /// <summary>
    /// After a change of its items: the project file lists them anew (its other content stays),
    /// and the add-ins are told.
    /// </summary>
    internal void Save()
    {
      XmlDocument document = new XmlDocument();
      if (File.Exists(myFullName))
        document.Load(myFullName);
      else
        document.AppendChild(document.CreateElement("Project"));
      string ns = document.DocumentElement.NamespaceURI;
      ArrayList elements = new ArrayList();
      foreach (XmlNode node in document.SelectNodes("//*[@Include]"))
        if (node.ParentNode.LocalName == "ItemGroup" && node.LocalName != "Reference" && node.LocalName != "ProjectReference")
          elements.Add(node);
      foreach (XmlNode element in elements)
      {
        XmlNode group = element.ParentNode;
        group.RemoveChild(element);
        if (group.SelectNodes("*").Count == 0)
          group.ParentNode.RemoveChild(group);
      }
      XmlElement items = document.CreateElement("ItemGroup", ns);
      myItems.Write(items, "");
      document.DocumentElement.AppendChild(items);
      document.Save(myFullName);
    }

    public string Name { get { return myName; } set { myName = value; } }
    public string FullName { get { return myFullName; } }
    public string FileName { get { return myFullName; } }
    public string UniqueName { get { return myUniqueName; } }
    public string Kind { get { return myKind; } }
    public EnvDTE.ProjectItems ProjectItems { get { return myItems; } }
    internal ProjectItems Items { get { return myItems; } }
    public EnvDTE.DTE DTE { get { return mySolution.DTE; } }
    public EnvDTE.Projects Collection { get { return mySolution.Projects; } }
    public bool Saved { get { return true; } set { } }
    public object Object { get { return myLangProject; } }
    public EnvDTE.ProjectItem ParentProjectItem { get { return null; } }
    public Hierarchy Hierarchy { get { return myHierarchy; } }

    /// <summary>
    /// One configuration, whose built output is the file a build of the project writes: AssemblyName
    /// (the project's name where it names none) and .dll in OutputPath (bin\Debug\).
    /// </summary>
    public EnvDTE.ConfigurationManager ConfigurationManager
    {
      get { return new ConfigurationManager(Path.Combine(Path.Combine(Folder, Solution.ToLocalPath(myOutputPath)), myAssemblyName + ".dll")); }
    }
  }

  /// <summary>
  /// A project's configurations: the active one alone.
  /// </summary>
  public partial class ConfigurationManager : EnvDTE.ConfigurationManager
  {
    private readonly Configuration myActive;

    public ConfigurationManager(string outputFile)
    {
      myActive = new Configuration(outputFile);
    }

    public EnvDTE.Configuration ActiveConfiguration { get { return myActive; } }
  }

  /// <summary>
  /// A configuration whose one output group, Built, is the project's assembly.
  /// </summary>
  public partial class Configuration : EnvDTE.Configuration
  {
    private readonly OutputGroups myOutputGroups;

    public Configuration(string outputFile)
    {
      myOutputGroups = new OutputGroups(new OutputGroup(outputFile));
    }

    public EnvDTE.OutputGroups OutputGroups { get { return myOutputGroups; } }
  }

  public partial class OutputGroups : EnvDTE.OutputGroups
  {
    private readonly OutputGroup myGroup;

    public OutputGroups(OutputGroup group)
    {
      myGroup = group;
    }

    public int Count { get { return 1; } }

    public IEnumerator GetEnumerator()
    {
      return new object[] {myGroup}.GetEnumerator();
    }
  }

  /// <summary>
  /// The group Built, of one file, given by its URL as the host gives the files of an output group.
  /// </summary>
  public partial class OutputGroup : EnvDTE.OutputGroup
  {
    private readonly string myFile;

    public OutputGroup(string file)
    {
      myFile = file;
    }

    public string CanonicalName { get { return "Built"; } }
    public int FileCount { get { return 1; } }
    public object FileURLs { get { return new object[] {new Uri(myFile).AbsoluteUri}; } }
  }

  /// <summary>
  /// The items of a project or of a folder item, in the order the project file lists them.
  /// </summary>
  public partial class ProjectItems : EnvDTE.ProjectItems
  {
    private readonly Project myProject;
    private readonly ProjectItem myParent;
    private readonly ArrayList myItems = new ArrayList();

    public ProjectItems(Project project, ProjectItem parent)
    {
      myProject = project;
      myParent = parent;
    }

    /// <summary>
    /// "Sub\A.cs" makes (or reuses) the folder item Sub and puts A.cs in it; a linked file's own
    /// path is given apart.
    /// </summary>
    internal void AddFile(string folder, string relativePath, string linkedPath)
    {
      int separator = relativePath.IndexOf(Path.DirectorySeparatorChar);
      if (separator < 0)
      {
        myItems.Add(new ProjectItem(myProject, this, relativePath, linkedPath != null ? linkedPath : Path.Combine(folder, relativePath), false));
        return;
      }
      string folderName = relativePath.Substring(0, separator);
      string folderPath = Path.Combine(folder, folderName);
      ProjectItem folderItem = null;
      foreach (ProjectItem item in myItems)
        if (item.IsFolder && item.Name == folderName)
          folderItem = item;
      if (folderItem == null)
      {
        folderItem = new ProjectItem(myProject, this, folderName, folderPath, true);
        myItems.Add(folderItem);
      }
      folderItem.Items.AddFile(folderPath, relativePath.Substring(separator + 1), linkedPath);
    }

    /// <summary>
    /// The folder where the items of this collection lie.
    /// </summary>
    private string Folder
    {
      get { return myParent == null ? myProject.Folder : myParent.get_FileNames(1); }
    }

    private ProjectItem Add(ProjectItem item)
    {
      myItems.Add(item);
      myProject.Save();
      ((Dte) myProject.DTE).EventsSource.ItemsEventsOf(myProject).RaiseItemAdded(item);
      return item;
    }

    /// <summary>
    /// The file joins the project here (the item there if it is one already); a file outside this
    /// folder is linked.
    /// </summary>
    public EnvDTE.ProjectItem AddFromFile(string FileName)
    {
      string path = Path.GetFullPath(Solution.ToLocalPath(FileName));
      ProjectItem item = myProject.Items.Find(path);
      return item != null ? item : Add(new ProjectItem(myProject, this, Path.GetFileName(path), path, false));
    }

    /// <summary>
    /// A folder on disk (made if missing) joins the project here.
    /// </summary>
    public EnvDTE.ProjectItem AddFolder(string Name, string Kind)
    {
      string path = Path.Combine(Folder, Name);
      Directory.CreateDirectory(path);
      return Add(new ProjectItem(myProject, this, Name, path, true));
    }

    internal void Remove(ProjectItem item)
    {
      myItems.Remove(item);
      myProject.Save();
      ((Dte) myProject.DTE).EventsSource.ItemsEventsOf(myProject).RaiseItemRemoved(item);
    }

    /// <summary>
    /// The items as the project file lists them: a C# file compiled, another file held, a file
    /// outside its folder with the Link that places it, an empty folder as such.
    /// </summary>
    internal void Write(XmlElement group, string place)
    {
      foreach (ProjectItem item in myItems)
      {
        string itemPlace = place + item.Name;
        if (item.IsFolder)
        {
          if (item.Items.Count == 0)
            Element(group, "Folder", itemPlace + "\\");
          item.Items.Write(group, itemPlace + "\\");
          continue;
        }
        string path = item.get_FileNames(1);
        string relativePath = Relative(myProject.Folder, path);
        XmlElement element = Element(group, path.EndsWith(".cs") ? "Compile" : "None", relativePath);
        if (relativePath != itemPlace)
          element.AppendChild(group.OwnerDocument.CreateElement("Link", group.NamespaceURI)).InnerText = itemPlace;
      }
    }

    private static XmlElement Element(XmlElement group, string name, string include)
    {
      XmlElement element = group.OwnerDocument.CreateElement(name, group.NamespaceURI);
      element.SetAttribute("Include", include);
      group.AppendChild(element);
      return element;
    }

    /// <summary>
    /// The path from the folder, with backslashes as project files write it.
    /// </summary>
    private static string Relative(string folder, string path)
    {
      Uri relative = new Uri(folder + Path.DirectorySeparatorChar).MakeRelativeUri(new Uri(path));
      return Uri.UnescapeDataString(relative.ToString()).Replace('/', '\\');
    }

    internal ProjectItem Find(string fullPath)
    {
      foreach (ProjectItem item in myItems)
      {
        if (string.Compare(item.get_FileNames(1), fullPath, true) == 0)
          return item;
        ProjectItem found = item.Items.Find(fullPath);
        if (found != null)
          return found;
      }
      return null;
    }

    public int Count { get { return myItems.Count; } }
    public EnvDTE.DTE DTE { get { return myProject.DTE; } }
    public object Parent { get { return myParent == null ? (object) myProject : myParent; } }
    public string Kind { get { return Constants.vsProjectItemsKindSolutionItems; } }
    public EnvDTE.Project ContainingProject { get { return myProject; } }

    /// <summary>
    /// By one-based position or by name; an item that is not there throws ArgumentException.
    /// </summary>
    public EnvDTE.ProjectItem Item(object index)
    {
      if (index is int)
      {
        int position = (int) index;
        if (position < 1 || position > myItems.Count)
          throw new ArgumentException("No item at " + position);
        return (ProjectItem) myItems[position - 1];
      }
      foreach (ProjectItem item in myItems)
        if (item.Name == (string) index)
          return item;
      throw new ArgumentException("No item " + index);
    }

    public IEnumerator GetEnumerator()
    {
      return myItems.GetEnumerator();
    }
  }

  public partial class ProjectItem : EnvDTE.ProjectItem
  {
    private readonly Project myProject;
    private readonly ProjectItems myCollection;
    private string myFullPath;
    private readonly bool myIsFolder;
    private readonly ProjectItems myItems;
    private string myName;

    public ProjectItem(Project project, ProjectItems collection, string name, string fullPath, bool isFolder)
    {
      myProject = project;
      myCollection = collection;
      myName = name;
      myFullPath = fullPath;
      myIsFolder = isFolder;
      myItems = new ProjectItems(project, this);
    }

    internal bool IsFolder { get { return myIsFolder; } }
    internal ProjectItems Items { get { return myItems; } }

    /// <summary>
    /// Renaming a file item renames its file on disk.
    /// </summary>
    public string Name
    {
      get { return myName; }
      set
      {
        string oldName = myName;
        if (!myIsFolder)
        {
          string path = Path.Combine(Path.GetDirectoryName(myFullPath), value);
          File.Move(myFullPath, path);
          myFullPath = path;
        }
        myName = value;
        myProject.Save();
        ((Dte) DTE).EventsSource.ItemsEventsOf(myProject).RaiseItemRenamed(this, oldName);
      }
    }

    /// <summary>
    /// The item leaves the project; its file stays on disk.
    /// </summary>
    public void Remove()
    {
      myCollection.Remove(this);
    }

    public short FileCount { get { return 1; } }
    public EnvDTE.ProjectItems ProjectItems { get { return myItems; } }
    public EnvDTE.Project ContainingProject { get { return myProject; } }
    public EnvDTE.ProjectItems Collection { get { return myCollection; } }
    public EnvDTE.DTE DTE { get { return myProject.DTE; } }
    public string Kind { get { return myIsFolder ? Constants.vsProjectItemKindPhysicalFolder : Constants.vsProjectItemKindPhysicalFile; } }
    public EnvDTE.Project SubProject { get { return null; } }
    public object Object { get { return null; } }
    public bool Saved { get { return Document == null || Document.Saved; } set { } }

    /// <summary>
    /// The item's document while it is open.
    /// </summary>
    public EnvDTE.Document Document
    {
      get
      {
        DocumentFrame document = ((Dte) DTE).RunningDocuments.Find(myFullPath);
        return document == null ? null : document.Document;
      }
    }

    /// <summary>
    /// Opens the file in the code editor and answers the document's window.
    /// </summary>
    public EnvDTE.Window Open(string ViewKind)
    {
      return ((Dte) DTE).RunningDocuments.Open(myFullPath).Window;
    }
    /// <summary>
    /// The code model of a C# file (of the editor's text while it is open); none for other files.
    /// </summary>
    public EnvDTE.FileCodeModel FileCodeModel
    {
      get
      {
        if (!myFullPath.EndsWith(".cs", StringComparison.OrdinalIgnoreCase))
          return null;
        DocumentFrame document = ((Dte) DTE).RunningDocuments.Find(myFullPath);
        return new FileCodeModel(document == null ? File.ReadAllText(myFullPath) : document.Buffer.Text);
      }
    }

    /// <summary>
    /// The item's file; index 1 is its only file.
    /// </summary>
    public string get_FileNames(short index)
    {
      return myFullPath;
    }

    public bool get_IsOpen(string ViewKind)
    {
      return Document != null;
    }
  }

  /// <summary>
  /// Named values kept with the solution; those marked persistent are the ones the .sln holds.
  /// </summary>
  public partial class Globals : EnvDTE.Globals
  {
    private readonly Solution mySolution;
    private readonly Hashtable myValues = new Hashtable();
    private readonly Hashtable myPersistent = new Hashtable();

    public Globals(Solution solution)
    {
      mySolution = solution;
    }

    public EnvDTE.DTE DTE { get { return mySolution.DTE; } }
    public object Parent { get { return mySolution; } }

    public object VariableNames
    {
      get
      {
        object[] names = new object[myValues.Count];
        myValues.Keys.CopyTo(names, 0);
        return names;
      }
    }

    /// <summary>
    /// Reading a name that was never set throws ArgumentException, as the host does.
    /// </summary>
    public object get_VariableValue(string VariableName)
    {
      if (!myValues.ContainsKey(VariableName))
        throw new ArgumentException("No global " + VariableName);
      return myValues[VariableName];
    }

    public void set_VariableValue(string VariableName, object value)
    {
      myValues[VariableName] = value;
    }

    public bool get_VariableExists(string Name)
    {
      return myValues.ContainsKey(Name);
    }

    public bool get_VariablePersists(string VariableName)
    {
      return myPersistent.ContainsKey(VariableName);
    }

    public void set_VariablePersists(string VariableName, bool value)
    {
      if (value)
        myPersistent[VariableName] = true;
      else
        myPersistent.Remove(VariableName);
    }
  }
}
