/*
 * Holds version-control settings at solution level and project level. The solution controller
 * keeps a VcsId read from its "VCS" XML element, or, under a test shell, from a vcs.xml file
 * beside the solution file. The project controller keeps its own optional id and otherwise uses
 * the solution's id. When a project opens, its controller reports itself to the solution's
 * VcsManagerImpl, which maps the project to a provider by that id. Closing the project reports it
 * again so the mapping is released.
 */
using System.Xml;
using System.IO;
using JetBrains.MelbeTra.Component;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.ProjectModel;

namespace JetBrains.MelbeTra.Vcs.SCI
{
  #region SolutionVcsSettingsController
  [SolutionComponentInterface(ProgramConfigurations.VSADDIN_UT)]
  [SolutionComponentImplementation]
  public class SolutionVcsSettingsController :
    IXmlExternalizableSolutionComponent
  {
    private readonly ISolution mySolution;

    public static SolutionVcsSettingsController GetInstance(ISolution solution)
    {
      return (SolutionVcsSettingsController) solution.GetComponent(typeof(SolutionVcsSettingsController));
    }
    
    /// <summary>
    /// Null until vcs.xml or ReadFromXml sets it. VcsManagerImpl leaves projects with a null id
    /// unmapped.
    /// </summary>
    private VcsId myId = null;

    public SolutionVcsSettingsController(ISolution solution)
    {
      mySolution = solution;
      if (Shell.Shell.Instance.IsTestShell) 
      {
        // read Vcs Id from special file in the correspondent directory
        string vcsXml = Path.Combine(new FileSystemPath(mySolution.SolutionFilePath).Directory.FullPath, "vcs.xml");
        if (File.Exists(vcsXml)) 
        {
          XmlDocument doc = new XmlDocument();
          // A null resolver stops the loader from fetching external entities or DTDs referenced by
          // the file.
          doc.XmlResolver = null;
          doc.Load(vcsXml);
          XmlElement element = doc.DocumentElement;        
          // The root element must carry an id attribute. Without it, Attributes["id"] is null and
          // reading Value throws.
          myId = new VcsId(element.Attributes["id"].Value);
        }
      }
    }

    /// <summary> Gets Vcs Id. </summary>
    public VcsId Id 
    { 
      get 
      {
        return myId;
      }
    }

    public void AfterSolutionOpened() {}
    public void BeforeSolutionClosed() {}

    #region IComponent interface
    /// <summary> Initialization. </summary>
    public void Init()
    {
    }

    public void Dispose()
    {
    }
    #endregion
    
    #region IXmlExternalizable implementation
    public string TagName
    {
      get { return "VCS"; }
    }

    public void ReadFromXml(XmlElement element)
    {
      if (element == null) 
        return;

      // A missing attribute (read as empty) leaves the current id unchanged.
      string id = XmlUtil.ReadAttribute(element, "id");
      if (id != null && id.Length > 0)
        myId = new VcsId(id);
    }

    public bool WriteToXml(XmlElement element)
    {
      // With no id, nothing is written, but true is still returned.
      if (myId != null)
        XmlUtil.CreateAttributeWithValue(element, "id", myId.Id);

      return true;
    }
    #endregion 
    
    #region IXmlExternalizableSolutionComponent implementation
    public SolutionComponentExternalizationScope ExternalizationScope 
    { 
      get 
      {
        return SolutionComponentExternalizationScope.PERSONAL_AND_PUBLIC;
      }
    }
    #endregion

    public event ComponentEventHandler ContentsChanged;
  }
  #endregion
  
  #region ProjectVcsSettingsController
  [ProjectComponentImplementation]
  [ProjectComponentInterface(ProgramConfigurations.VSADDIN_UT)]
  public class ProjectVcsSettingsController :
    IXmlExternalizableProjectComponent
  {
    private readonly IProject myProject;

    public static ProjectVcsSettingsController GetInstance(IProject project)
    {
      return (ProjectVcsSettingsController) project.GetComponent(typeof(ProjectVcsSettingsController));
    }

    public IProject Project { get { return myProject; } }

    /// <summary>
    /// Set only in AfterProjectOpened. The Id fallback goes through it, so Id is meant to be read
    /// only after the project has opened.
    /// </summary>
    ISolution mySolution = null;
    VcsId myId = null;

    public ProjectVcsSettingsController(IProject project)
    {
      myProject = project;
    }

    public VcsId Id
    {
      get
      {
        if (myId != null)
          return myId;

        // Without a project-level id, the solution's id is used, and that id may itself be null.
        return SolutionVcsSettingsController.GetInstance(mySolution).Id;
      }
    }

    public void AfterProjectOpened()
    {
      // The solution is cached here so BeforeProjectClosed reaches the same manager. The cast
      // relies on the solution's VcsManager component being a VcsManagerImpl.
      mySolution = myProject.GetSolution();
      ((VcsManagerImpl) VcsManager.GetInstance(mySolution)).ProjectOpened(this);
    }

    public void BeforeProjectClosed()
    {
      ((VcsManagerImpl) VcsManager.GetInstance(mySolution)).ProjectClosed(this);
    }

    #region IComponent interface
    /// <summary> Initialization. </summary>
    public void Init()
    {
    }

    public void Dispose()
    {
    }
    #endregion

    public event ComponentEventHandler ContentsChanged;

    #region IXmlExternalizableProjectComponent implementation
    public ProjectComponentExternalizationScope ExternalizationScope 
    { 
      get 
      {
        return ProjectComponentExternalizationScope.PERSONAL;
      }
    }

    public string TagName
    {
      get { return "VCS"; }
    }

    public void ReadFromXml(XmlElement element)
    {
      if (element == null) 
        return;

      string id = XmlUtil.ReadAttribute(element, "id");
      // Any non-null string, empty included, becomes the project's id and overrides the solution's
      // id.
      if (id != null)
        myId = new VcsId(id);
    }

    public bool WriteToXml(XmlElement element)
    {
      // With no project-level id, nothing is written and false is returned. A project that only
      // inherits the solution's id therefore stores nothing of its own.
      if (myId == null)
        return false;

      XmlUtil.CreateAttributeWithValue(element, "id", myId.Id);
      
      return true;
    }
    #endregion 
  }
  #endregion 
}
