/*
 * Serves XML documentation nodes for declared elements, keeping one XMLDocIndex per assembly keyed
 * by the assembly's canonical location. GetXML creates an index on first use from the path chosen
 * by GetXMLDocPath, then asks it for the element's documentation ID.
 */
using System.Collections;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml;
using JetBrains.MelbeTra.Component;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Psi.Impl;

namespace JetBrains.MelbeTra.Psi.Impl
{
  public class XMLDocManager : IShellComponent
  {
    public static XMLDocManager Instance
    {
      // Fetched from the shell's component registry, not from a static field.
      get { return (XMLDocManager)Shell.Shell.Instance.GetComponent(typeof(XMLDocManager)); }
    }

    public XmlNode GetXML(IAssembly assembly, IDeclaredElement element)
    {
      string path = PathUtil.GetCanonicalPath(assembly.Location);
      if (!myIndices.ContainsKey(path))
        myIndices[path] = new XMLDocIndex(GetXMLDocPath(assembly));
      return ((XMLDocIndex) myIndices[path]).GetXML(XMLDocUtil.GetXMLDocumentationID(element));
    }

    /// <summary>
    /// Searches beside the assembly, then the runtime directory, then its subfolders named by each
    /// culture's two-letter language code. When none exists it returns the path beside the
    /// assembly, and that index stays empty until the file appears.
    /// </summary>
    private string GetXMLDocPath(IAssembly assembly)
    {
      string xmlDocFile = Path.ChangeExtension(PathUtil.GetCanonicalPath(assembly.Location), ".xml");
      if (File.Exists(xmlDocFile))
        return xmlDocFile;

      string xmlFileName = Path.ChangeExtension(Path.GetFileName(assembly.Location), ".xml");

      string dir = RuntimeEnvironment.GetRuntimeDirectory();
      string docFile = Path.Combine(dir, xmlFileName);
      if (File.Exists(docFile))
        return docFile;

      try
      {
        CultureInfo[] cultures = CultureInfo.GetCultures(CultureTypes.AllCultures);
        foreach (CultureInfo culture in cultures)
        {
          docFile = Path.Combine(Path.Combine(dir, culture.TwoLetterISOLanguageName), xmlFileName);
          if (File.Exists(docFile))
            return docFile;
        }
      }
      catch
      {
      }
      
      return xmlDocFile;
    }

    public void OnShellStartup()
    {
    }

    public void Init()
    {
    }

    public void Dispose()
    {
    }

    /// <summary>
    /// Maps a canonical assembly path to its XMLDocIndex; this class never removes entries.
    /// </summary>
    private Hashtable myIndices = new Hashtable();    
  }
}
