/*
 * Models a C# project held entirely in memory for tests. It keeps its files, assembly references
 * and project references in lists and answers the project-model queries from them. Files are made
 * through CreateProjectFile (or DoCreateFile), which wraps the location in a TestProjectFile,
 * stores it and raises ItemAdded; TestProjectFile.DoRemove comes back through RemoveProjectItem to
 * drop the file and raise ItemRemoved. Adding or removing an assembly reference, and adding a
 * project reference, also reports to the shell's project manager, which must be a
 * TestProjectManager. Module-reference lookup, search by location and component lookup are handed
 * on to ProjectUtil and ProjectComponentContainer.
 */
using System.Collections;

using EnvDTE;

using JetBrains.MelbeTra.Editor.Test;
using JetBrains.MelbeTra.Progress;
using JetBrains.MelbeTra.ProjectModel.Impl;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Util.Events;

namespace JetBrains.MelbeTra.ProjectModel.Test
{ 
  public class TestProject: ProjectFolderImpl, IProject
  {
    private string myName;
    private ISolution mySolution;

    /// <summary>
    /// Items in creation order; GetSubItems, GetFilteredSubItems and GetSubItem all read this list,
    /// so their results keep that order.
    /// </summary>
    private ArrayList myProjectItems = new ArrayList();
    /// <summary>
    /// GetAssemblyReferences copies this list into a new typed array on each call, so callers can't
    /// change the list through the result.
    /// </summary>
    private ArrayList myReferencedLibraries = new ArrayList();
    private ArrayList myProjectReferences = new ArrayList();
    /// <summary>
    /// With loadMscorLib the reference list starts with AssemblyReference.MSCORLIB, ahead of any
    /// reference added later.
    /// </summary>
    public TestProject(ISolution solution, string projectName, bool loadMscorLib)
    {
      myName = projectName;
      mySolution = solution;
      if (loadMscorLib)
      {
        myReferencedLibraries.Add(new AssemblyReference(this, AssemblyReference.MSCORLIB));
      }
    }


    public ISolution GetSolution()
    {
      return mySolution;
    }


    #region IProject Members

    public IAssemblyReference[] GetAssemblyReferences()
    {
      // ArrayList.ToArray(Type) builds a fresh array and throws InvalidCastException if an element
      // isn't an IAssemblyReference.
      return (IAssemblyReference[]) myReferencedLibraries.ToArray(typeof(IAssemblyReference));
    }

    public IProjectReference[] GetProjectReferences()
    {
      return (IProjectReference[]) myProjectReferences.ToArray(typeof(IProjectReference));
    }

    public ICollection GetModuleReferences()
    {
      return ProjectUtil.GetModuleReferences(this);
    }

    public IProjectItem FindProjectItemByLocation(FileSystemPath location)
    {
      return ProjectUtil.FindProjectItemByLocation(this, location);
    }

    public IAssemblyReference AddAssemblyReference(string fullPath)
    {
      IAssemblyReference assemblyRef = new AssemblyReference(this, fullPath);      
      if (assemblyRef != null)
      {
        myReferencedLibraries.Add(assemblyRef);
        // The reference is already in the list when this cast runs, and the cast throws
        // InvalidCastException if the shell's project manager is of another type.
        TestProjectManager projectManager = (TestProjectManager) Shell.Shell.Instance.ProjectManager;
        projectManager.OnReferenceAdded(this, assemblyRef);
      }
      return assemblyRef;
    }

    /// <summary>
    /// The referenced project's sources are seen from this one (a project file's ProjectReference).
    /// </summary>
    public IProjectReference AddProjectReference(IProject projectToReference)
    {
      IProjectReference reference = new ProjectReference(projectToReference);
      myProjectReferences.Add(reference);
      ((TestProjectManager) Shell.Shell.Instance.ProjectManager).OnReferenceAdded(this, reference);
      return reference;
    }

    public void RemoveAssemblyReference(IAssemblyReference library)
    {
      if (library != null)
      {
        // ArrayList.Remove ignores a reference that isn't in the list; the manager is notified in
        // either case.
        myReferencedLibraries.Remove(library);
        TestProjectManager projectManager = (TestProjectManager) Shell.Shell.Instance.ProjectManager;
        projectManager.OnReferenceRemoved(this, library);
      }
    }

    public void RemoveProjectReference(IProject project)
    {
    }

    static readonly private IOutputItem[] EMPTY_OUTPUT_ITEM_ARRAY = new IOutputItem[] {};

    /// <summary>
    /// Each event starts with an empty static handler, so its delegate is never null when raised,
    /// even with no subscriber.
    /// </summary>
    public event ItemAddedEventHandler      ItemAdded = new ItemAddedEventHandler(TestProjectImpl_ItemAdded);
    public event ItemRemovedEventHandler    ItemRemoved = new ItemRemovedEventHandler(TestProjectImpl_ItemRemoved);
    public event ItemRenamedEventHandler    ItemRenamed = new ItemRenamedEventHandler(TestProjectImpl_ItemRenamed);
    public event ReferenceAddedEventHandler ReferenceAdded = new ReferenceAddedEventHandler(TestProjectImpl_ReferenceAdded);
    public event ReferenceRemovedEventHandler ReferenceRemoved = new ReferenceRemovedEventHandler(TestProjectImpl_ReferenceRemoved);


    #endregion

    #region Implementation of IProjectItem

    public IProject GetProject()
    {
      return this;
    }

    /// <summary>
    /// The project is the root of its item tree, hence no parent.
    /// </summary>
    public IProjectItem GetParent()
    {
      return null;
    }

    public IProjectItem[] GetSubItems()
    {
      return (IProjectItem[]) myProjectItems.ToArray(typeof(IProjectItem));
    }

    /// <summary>
    /// Keeps the items for which the filter returns true, in list order; when none match the result
    /// is a zero-length array, not null.
    /// </summary>
    public IProjectItem[] GetFilteredSubItems(ProjectItemFilter filter)
    {
      ArrayList filteredItems = new ArrayList();
      foreach (IProjectItem prjItem in myProjectItems)
      {
        if (filter(prjItem))
          filteredItems.Add(prjItem);
      }

      return (IProjectItem[]) filteredItems.ToArray(typeof(IProjectItem));
    }

    public string Name
    {
      get
      {
        return myName;
      }
    }

    /// <summary>
    /// The project file it was read from (TestProjectManager.ReadProjectFile); a project made only
    /// in memory has its name.
    /// </summary>
    public string Location
    {
      get
      {
        return myProjectFilePath != null ? myProjectFilePath : myName;
      }
    }

    internal string myProjectFilePath;
    public void Remove()
    {
    }

    public ProjectItemType GetKind()
    {
      return ProjectItemType.PROJECT;
    }

    /// <summary>
    /// Linear search by exact, case-sensitive name; if two items share a name the first one added
    /// wins, and no match gives null.
    /// </summary>
    public IProjectItem GetSubItem(string name)
    {
      foreach (IProjectItem item in myProjectItems)
      {
        if (item.Name == name)
          return item;
      }
      return null;
    }

    public void Rename(string newName)
    {
    }

    public void Accept(ProjectVisitor visitor)
    {
      visitor.VisitProject(this);
    }

    public string GetPresentableProjectPath()
    {
      return ProjectUtil.GetProjectPathAsString(this);
    }

    /// <summary>
    /// The item is stored before ItemAdded is raised, so handlers already find it among the
    /// sub-items.
    /// </summary>
    public IProjectItem CreateProjectFile(string location)
    {
      IProjectItem item = new TestProjectFile(this, location);
      myProjectItems.Add(item);

      EventUtil.RaiseEventAndHandleExceptions(ItemAdded, item);
      return item;
    }
    
    public IProjectItem CreateProjectDirectory(string name)
    {
      return null;
    }

    /// <summary>
    /// Override of ProjectFolderImpl's file factory: the path's FullPath becomes the file's
    /// location. The cast holds because CreateProjectFile makes a TestProjectFile.
    /// </summary>
    public override IProjectFile DoCreateFile(FileSystemPath path)
    {
      return (IProjectFile) CreateProjectFile(path.FullPath);
    }

    /// <summary>
    /// Called from TestProjectFile.DoRemove; the item leaves the list before ItemRemoved is raised,
    /// so handlers no longer see it among the sub-items.
    /// </summary>
    internal void RemoveProjectItem(IProjectItem item)
    {
      myProjectItems.Remove(item);
      EventUtil.RaiseEventAndHandleExceptions(ItemRemoved, item);
    }

    #endregion

    public ISolution Solution
    {
      get
      {
        return mySolution;
      }
    }
    public bool IsValid
    {
      get
      {
        return true;
      }
    }
    public string GetVariableValue(string varName)
    {
      return null;
    }

    public void SetVariableValue(string varName, string varValue)
    {
    }

    //Test event handlers
    static void TestProjectImpl_ItemAdded(IProjectItem prjItem)
    {
    }
    static void TestProjectImpl_ItemModified(IProjectItem prjItem)
    {
    }
    static void TestProjectImpl_ItemRemoved(IProjectItem prjItem)
    {
    }
    static void TestProjectImpl_ItemRenamed(IProjectItem prjItem, string oldName)
    {
    }

    static void TestProjectImpl_ReferenceAdded(IProject refObject, IModuleReference reference, IProgressIndicator pi)
    {
    }
    static void TestProjectImpl_ReferenceRemoved(IProject refObject, IModuleReference reference)
    {
    }    
    
    #region Implementation of IModule

    public bool IsSpecialProject
    {
      get
      {
        return false;
      }
    }

    public IAssemblyReference CurrentOutputAssembly
    {
      get
      {
        return null;
      }
    }

    public LanguageType LanguageType
    {
      get
      {
        return ProjectModel.LanguageType.CSHARP;
      }
    }        

    #endregion

    #region Implementation of ISessionPersistence

    public object GetProperty(string propertyName)
    {
      return null;
    }

    /// <summary>
    /// Lookup is handed to ProjectComponentContainer, passing this project and the requested type.
    /// </summary>
    public Component.IComponent GetComponent(System.Type componentType)
    {
      return Impl.ProjectComponentContainer.GetComponent(this, componentType);
    }

    #endregion    
  }
}
