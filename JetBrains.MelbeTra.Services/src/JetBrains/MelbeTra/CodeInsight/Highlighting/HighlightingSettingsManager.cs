/*
 * Shell-wide owner of the current HighlightingSettings, which it loads from XML and saves to XML.
 * Every time a settings object is assigned, it is pushed to the highlighting manager of each open
 * solution, which is switched on or off and has all its highlightings invalidated.
 */
using System.Xml;
using JetBrains.MelbeTra.CodeInsight.Highlighting.Impl;
using JetBrains.MelbeTra.Component;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.UI;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.CodeInsight.Highlighting
{
  public class HighlightingSettingsManager : IShellComponent, IXmlExternalizableComponent
  {
    public static HighlightingSettingsManager Instance
    {
      // Looked up from the shell's component container on every access.
      get { return (HighlightingSettingsManager)Shell.Shell.Instance.GetComponent(typeof(HighlightingSettingsManager)); }
    }

    private HighlightingSettings mySettings = new HighlightingSettings();
    public HighlightingSettings Settings
    {
      get { return mySettings; }
      // Only assignment takes effect. Changing the object returned by the getter does not
      // re-enable or re-highlight anything until a settings object is assigned back here, for
      // example a Clone that was edited.
      set
      {
        mySettings = value;
        ISolution[] solutions = Shell.Shell.Instance.ProjectManager.GetSolutions();
        foreach (ISolution solution in solutions)
        {
          HighlightingManagerImpl manager = (HighlightingManagerImpl) HighlightingManager.GetInstance(solution);
          manager.Enabled = mySettings.HighlightingEnabled;
          manager.InvalidateAllHighlightings();
        }
      }
    }

    public void OnShellStartup()
    {}

    public void Init()
    {}

    public void Dispose()
    {}

    public void ReadFromXml(XmlElement element)
    {
      // A fresh object is read and then assigned through Settings, so loading also updates the
      // solutions that are already open.
      HighlightingSettings settings = new HighlightingSettings();
      settings.ReadFromXml(element);
      Settings = settings;
    }

    /// <summary>
    /// The form the component container calls: writes through the method below and tells
    /// whether anything was written.
    /// </summary>
    public bool WriteToXml(System.Xml.XmlElement element)
    {
      WriteToXml(element.OwnerDocument, element);
      return element.HasChildNodes || element.Attributes.Count > 0;
    }

    public void WriteToXml(XmlDocument document, XmlElement element)
    {
      Settings.WriteToXml(document, element);
    }

    public string TagName
    {
      get { return "HighlightingSettings"; }
    }
  }
}
