/*
 * Per-solution component holding one setting, whether the commit view lists unknown files. The
 * setting is saved as a ViewUnknownFiles leaf under the VisualCommit tag in the Common scope.
 * Callers obtain the instance from the solution's component container through GetInstance.
 */
using System.Xml;

using JetBrains.MelbeTra.Component;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Vcs.Commit
{
  [SolutionComponentImplementationAttribute]
  [SolutionComponentInterface(ProgramConfigurations.ALL)]
  public class CommitSettings : IXmlExternalizableSolutionComponent
  {
    public static CommitSettings GetInstance(ISolution solution)
    {
      return (CommitSettings) solution.GetComponent(typeof (CommitSettings));
    }

    private bool myViewUnknownFiles = false;

    public CommitSettings()
    {
    }
    
    public bool ViewUnknownFiles
    {
      get { return myViewUnknownFiles; }
      set { myViewUnknownFiles = value; }
    }

    #region ISolutionComponent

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

    #endregion

    #region IXmlExternalizableComponent Members

    public string TagName
    {
      get { return "VisualCommit"; }
    }

    public void ReadFromXml(XmlElement element)
    {
      // A null element or a missing leaf keeps the current value, which defaults to false.
      // bool.Parse accepts "True" or "False" in any letter case and throws on other text.
      if (element == null)
      {
        return;
      }
      string viewUnknown = XmlUtil.ReadLeafElementValue(element, "ViewUnknownFiles");
      if (viewUnknown != null)
      {
        myViewUnknownFiles = bool.Parse(viewUnknown);
      }
    }

    public bool WriteToXml(XmlElement element)
    {
      // bool.ToString writes "True" or "False", which ReadFromXml parses back.
      XmlUtil.CreateLeafElementWithValue(element, "ViewUnknownFiles", myViewUnknownFiles.ToString());
      return true;
    }

    public SolutionComponentExternalizationScope ExternalizationScope
    {
      get { return SolutionComponentExternalizationScope.Common; }
    }

    #endregion

    #region Events

    public event ComponentEventHandler ContentsChanged;


    #endregion
  }

}
