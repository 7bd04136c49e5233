// Stand-in for the project side of Visual Studio that services and language projects show: the
// hierarchy of a project (IVsHierarchy: its items under item ids, each item's automation object)
// and the enumeration of the solution's hierarchies, and the C# language project behind
// Project.Object (VSLangProj.VSProject) with the references its project file lists.
using System;
using System.Collections;
using System.IO;
using System.Xml;
using Microsoft.VisualStudio.Shell.Interop;

namespace VisualStudio
{
  /// <summary>
  /// The hierarchy of one project: the root is the project, and each item gets an id on first use.
  /// </summary>
  public partial class Hierarchy : IVsUIHierarchy
  {
    public const uint ROOT = 0xFFFFFFFE;
    private const int DISP_E_MEMBERNOTFOUND = unchecked((int) 0x80020003);
    private const int E_INVALIDARG = unchecked((int) 0x80070057);

    private readonly Project myProject;
    private readonly ArrayList myItems = new ArrayList();

    public Hierarchy(Project project)
    {
      myProject = project;
    }

    public uint GetItemId(ProjectItem item)
    {
      int index = myItems.IndexOf(item);
      if (index < 0)
        index = myItems.Add(item);
      return (uint) index + 1;
    }

    private object Item(uint itemid)
    {
      if (itemid == ROOT)
        return myProject;
      return itemid >= 1 && itemid <= myItems.Count ? myItems[(int) itemid - 1] : null;
    }

    /// <summary>
    /// An item's automation object, its name and its file.
    /// </summary>
    public int GetProperty(uint itemid, int propid, out object pvar)
    {
      object item = Item(itemid);
      pvar = null;
      if (item == null)
        return E_INVALIDARG;
      switch (propid)
      {
        case (int) __VSHPROPID.VSHPROPID_ExtObject: pvar = item; break;
        case (int) __VSHPROPID.VSHPROPID_Name:
        case (int) __VSHPROPID.VSHPROPID_Caption: pvar = item == myProject ? myProject.Name : ((ProjectItem) item).Name; break;
        case (int) __VSHPROPID.VSHPROPID_SaveName: pvar = item == myProject ? myProject.FullName : ((ProjectItem) item).get_FileNames(1); break;
        default: return DISP_E_MEMBERNOTFOUND;
      }
      return 0;
    }

    public int GetCanonicalName(uint itemid, out string pbstrName)
    {
      object item = Item(itemid);
      pbstrName = item == null ? null : item == myProject ? myProject.FullName : ((ProjectItem) item).get_FileNames(1);
      return item == null ? E_INVALIDARG : 0;
    }

    public int ParseCanonicalName(string pszName, out uint pitemid)
    {
      ProjectItem item = myProject.Items.Find(Path.GetFullPath(Solution.ToLocalPath(pszName)));
      pitemid = item == null ? 0 : GetItemId(item);
      return item == null ? E_INVALIDARG : 0;
    }
  }

  /// <summary>
  /// The hierarchies of the solution's projects, in their order.
  /// </summary>
  public partial class HierarchyEnum : IEnumHierarchies
  {
    private readonly ArrayList myHierarchies;
    private int myNext;

    public HierarchyEnum(ArrayList hierarchies)
    {
      myHierarchies = hierarchies;
    }

    public int Next(uint celt, IVsHierarchy[] rgelt, out uint pceltFetched)
    {
      pceltFetched = 0;
      while (pceltFetched < celt && myNext < myHierarchies.Count)
        rgelt[pceltFetched++] = (IVsHierarchy) myHierarchies[myNext++];
      return pceltFetched == celt ? 0 : 1;
    }

    public int Skip(uint celt)
    {
      myNext = Math.Min(myHierarchies.Count, myNext + (int) celt);
      return myNext < myHierarchies.Count ? 0 : 1;
    }

    public int Reset()
    {
      myNext = 0;
      return 0;
    }

    public int Clone(out IEnumHierarchies ppenum)
    {
      HierarchyEnum clone = new HierarchyEnum(myHierarchies);
      clone.myNext = myNext;
      ppenum = clone;
      return 0;
    }
  }

  /// <summary>
  /// The C# project behind a project's automation object: its references.
  /// </summary>
  public partial class LangProject : VSLangProj.VSProject
  {
    private readonly Project myProject;
    private readonly References myReferences;
    private readonly LangProjectEvents myEvents = new LangProjectEvents();

    public LangProject(Project project)
    {
      myProject = project;
      myReferences = new References(project);
    }

    public VSLangProj.References References { get { return myReferences; } }
    internal References ReferenceList { get { return myReferences; } }
    public EnvDTE.Project Project { get { return myProject; } }
    public EnvDTE.DTE DTE { get { return myProject.DTE; } }
    public VSLangProj.VSProjectEvents Events { get { return myEvents; } }
  }

  public partial class LangProjectEvents : VSLangProj.VSProjectEvents
  {
    private readonly ReferencesEvents myReferencesEvents = new ReferencesEvents();

    public VSLangProj.ReferencesEvents ReferencesEvents { get { return myReferencesEvents; } }
  }

  public class ReferencesEvents : VSLangProj.ReferencesEvents
  {
    public event VSLangProj._dispReferencesEvents_ReferenceAddedEventHandler ReferenceAdded;
    public event VSLangProj._dispReferencesEvents_ReferenceRemovedEventHandler ReferenceRemoved;
    public event VSLangProj._dispReferencesEvents_ReferenceChangedEventHandler ReferenceChanged;
  }

  /// <summary>
  /// The references a project file lists: assemblies (Reference, found by their hint path or
  /// else in the running framework's folder) and projects (ProjectReference, or the older format's
  /// Reference with a Project attribute).
  /// </summary>
  public partial class References : VSLangProj.References
  {
    private readonly Project myProject;
    private readonly ArrayList myReferences = new ArrayList();

    public References(Project project)
    {
      myProject = project;
    }

    internal void Add(string folder, XmlElement element)
    {
      string name = element.HasAttribute("AssemblyName") ? element.GetAttribute("AssemblyName") : element.GetAttribute(element.HasAttribute("Name") ? "Name" : "Include").Split(',')[0].Trim();
      string hintPath = element.HasAttribute("HintPath") ? element.GetAttribute("HintPath") : element["HintPath", element.NamespaceURI] != null ? element["HintPath", element.NamespaceURI].InnerText : null;
      string projectFile = element.LocalName == "ProjectReference" ? Path.GetFullPath(Path.Combine(folder, Solution.ToLocalPath(name))) : null;
      string path = "";
      if (hintPath != null && File.Exists(Path.Combine(folder, Solution.ToLocalPath(hintPath))))
        path = Path.GetFullPath(Path.Combine(folder, Solution.ToLocalPath(hintPath)));
      else if (projectFile == null && !element.HasAttribute("Project"))
      {
        string framework = Path.Combine(Path.GetDirectoryName(typeof (object).Assembly.Location), name + ".dll");
        if (File.Exists(framework))
          path = framework;
      }
      myReferences.Add(new Reference(this, projectFile != null ? Path.GetFileNameWithoutExtension(name) : name, path, projectFile, element.GetAttribute("Project")));
    }

    internal Project Project { get { return myProject; } }
    public int Count { get { return myReferences.Count; } }
    public EnvDTE.DTE DTE { get { return myProject.DTE; } }
    public object Parent { get { return myProject.Object; } }
    public EnvDTE.Project ContainingProject { get { return myProject; } }

    public VSLangProj.Reference Item(object index)
    {
      if (index is int)
        return (Reference) myReferences[(int) index - 1];
      foreach (Reference reference in myReferences)
        if (reference.Name == (string) index)
          return reference;
      throw new ArgumentException("No reference " + index);
    }

    public IEnumerator GetEnumerator()
    {
      return myReferences.GetEnumerator();
    }
  }

  public partial class Reference : VSLangProj.Reference
  {
    private readonly References myReferences;
    private readonly string myName;
    private readonly string myPath;
    private readonly string myProjectFile;
    private readonly string myProjectGuid;

    public Reference(References references, string name, string path, string projectFile, string projectGuid)
    {
      myReferences = references;
      myName = name;
      myPath = path;
      myProjectFile = projectFile;
      myProjectGuid = projectGuid;
    }

    public string Name { get { return myName; } }
    public string Identity { get { return myName; } }
    public string Path { get { return myPath; } }
    public VSLangProj.References Collection { get { return myReferences; } }
    public EnvDTE.Project ContainingProject { get { return myReferences.Project; } }
    public EnvDTE.DTE DTE { get { return myReferences.DTE; } }

    public VSLangProj.prjReferenceType Type
    {
      get { return VSLangProj.prjReferenceType.prjReferenceTypeAssembly; }
    }

    /// <summary>
    /// The project of the solution that a project reference names (by file, or by the older
    /// format's project GUID, matched against the name of the reference); null for an assembly.
    /// </summary>
    public EnvDTE.Project SourceProject
    {
      get
      {
        if (myProjectFile == null && myProjectGuid.Length == 0)
          return null;
        foreach (Project project in myReferences.Project.DTE.Solution.Projects)
          if (myProjectFile != null ? string.Compare(project.FullName, myProjectFile, true) == 0 : project.Name == myName)
            return project;
        return null;
      }
    }
  }
}
