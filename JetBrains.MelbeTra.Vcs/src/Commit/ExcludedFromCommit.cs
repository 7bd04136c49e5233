/*
 * Keeps, for each solution, a set of file paths that the user has chosen to leave out of commits,
 * and stores that set as XML in the workspace scope. ReadFromXml adds one path for each "Path"
 * child element, and WriteToXml writes one "Path" leaf for each stored path. Between those calls,
 * IsExcluded and SetExcluded query and change the same set.
 */
using System;
using System.Xml;

using JetBrains.MelbeTra.Component;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Vcs.Commit
{
  [SolutionComponentImplementation]
  [SolutionComponentInterface(ProgramConfigurations.VS_ADDIN)]
  public class ExcludedFromCommit : IXmlExternalizableSolutionComponent
  {
    /// <summary>
    /// Stored paths are looked up with Contains, so FileSystemPath equality decides whether two
    /// paths count as the same entry.
    /// </summary>
    private HashSet myExcluded = new HashSet();

    public static ExcludedFromCommit GetInstance(ISolution solution)
    {
      return (ExcludedFromCommit) solution.GetComponent(typeof (ExcludedFromCommit));
    }

    public void AfterSolutionOpened()
    {
    }

    public void BeforeSolutionClosed()
    {
    }

    public void Init()
    {
    }

    public void Dispose()
    {
    }

    #region IXmlExternalizableSolutionComponent Members

    public string TagName
    {
      get { return "ExcludedFromCommit"; }
    }

    /// <summary>
    /// A null element leaves the set as it is. Entries read here are added to any paths already
    /// held; they do not replace them.
    /// </summary>
    public void ReadFromXml(XmlElement element)
    {
      if (element == null)
        return;
      XmlNodeList xmlExcluded = element.SelectNodes("Path");
      foreach (XmlElement xmlNode in xmlExcluded)
        myExcluded.Add(new FileSystemPath(xmlNode.InnerText));
    }

    public bool WriteToXml(XmlElement element)
    {
      foreach (FileSystemPath path in myExcluded)
        XmlUtil.CreateLeafElementWithValue(element, "Path", path.FullPath);

      return true;
    }

    public bool IsExcluded(FileSystemPath path)
    {
      return myExcluded.Contains(path);
    }

    /// <summary>
    /// Passing false removes the path only when it is present; a path that was never excluded is
    /// simply ignored.
    /// </summary>
    public void SetExcluded(FileSystemPath path, bool excluded)
    {
      if (excluded)
        myExcluded.Add(path);
      else if (myExcluded.Contains(path))
        myExcluded.Remove(path);
    }

    public SolutionComponentExternalizationScope ExternalizationScope
    {
      get { return SolutionComponentExternalizationScope.WORKSPACE; }
    }

    #endregion

    #region IXmlExternalizableComponent Members

    public event ComponentEventHandler ContentsChanged;

    #endregion
  }
}
