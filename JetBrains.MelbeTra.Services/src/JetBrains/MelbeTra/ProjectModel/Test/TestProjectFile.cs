/*
 * Represents one source file inside a TestProject: a leaf item that knows only its parent and its
 * location string, asks the parent for its solution and project, and asks the file system whether
 * it can be written. Removal runs through DoRemove back to the owning TestProject, which drops the
 * file and raises ItemRemoved.
 */
using EnvDTE;
using JetBrains.MelbeTra.ProjectModel.Impl;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.ProjectModel.Test
{
  internal class TestProjectFile : ProjectItemBase, IProjectFile
	{
    private IProjectItem myParent;
    private string myLocation;

    /// <summary>
    /// Shared zero-length result for every sub-item query, since a file has no children.
    /// </summary>
    private static IProjectItem[] EMPTY_PROJECT_ITEM_ARRAY = new IProjectItem[0];

		public TestProjectFile(IProjectItem parent, string location)
    {
      myParent = parent;
      myLocation = location;
    }

    #region IProjectItem implementation

    public ISolution GetSolution()
    {
      return myParent.GetSolution();
    }

    public IProject GetProject()
    {
      return myParent.GetProject();
    }

    public IProjectItem GetParent()
    {
      return myParent;
    }

    public IProjectItem[] GetSubItems()
    {
      return EMPTY_PROJECT_ITEM_ARRAY;
    }

    public IProjectItem[] GetFilteredSubItems(ProjectItemFilter filter)
    {
      return EMPTY_PROJECT_ITEM_ARRAY;
    }

    /// <summary>
    /// Last segment of the location, e.g. a location of src\Foo.cs gives Foo.cs.
    /// </summary>
    public string Name
    {
			get
			{
        return System.IO.Path.GetFileName(myLocation);
			}
    }

    public string Location
    {
      get
      {
        return myLocation;
      }
    }

    /// <summary>
    /// Reads the attributes from disk on each call, so a file must exist at the location; writable
    /// means the ReadOnly flag is clear.
    /// </summary>
    public bool IsWritable
    {
      get { return (System.IO.File.GetAttributes(myLocation) & System.IO.FileAttributes.ReadOnly) == 0; }
    }

    public ProjectItemType GetKind()
    {
      return ProjectItemType.PHYSICAL_FILE;
    }

    public void Remove()
    {
    }

    /// <summary>
    /// The parent has to be a TestProject; a file made under any other parent fails this cast.
    /// </summary>
    public override void DoRemove()
    {
      ((TestProject) myParent).RemoveProjectItem(this);
    }

    public IProjectItem GetSubItem(string name)
    {
      return null;
    }

    public void Rename(string newName)
    {
    }

    public void Accept(ProjectVisitor visitor)
    {
      visitor.VisitProjectItem(this);
    }

    public string GetPresentableProjectPath()
    {
      return ProjectUtil.GetProjectPathAsString(this);
    }

    public IProjectItem CreateProjectFile(string location)
    {
      return null;
    }

    public IProjectItem CreateProjectDirectory(string name)
    {
      return null;
    }

    #endregion

    #region IProjectFile implementation

    /// <summary>
    /// The type a project file language service registers for the file's extension, else C#.
    /// </summary>
    public LanguageType LanguageType
    {
      get
      {
        return ProjectFileLanguageServiceManager.GetLanguageType(myLocation, LanguageType.CSHARP);
      }
    }    

    public bool IsValid
    {
      get
      {
        return true;
      }
    }

    #endregion
  }
}
