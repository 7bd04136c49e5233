/*
 * Holds the options for using directives, each behind a property with a plain backing field and a
 * default set in the constructor. ReadFromXml and the two WriteToXml overloads hand the whole
 * object to ReflectionUtil, which moves the marked properties between it and an XML element. The
 * one-argument WriteToXml calls the two-argument one with the element's owner document.
 */
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Psi.CodeStyle
{
  /// <summary>
  /// Options for using directives, saved to XML through the properties marked Externalizable.
  /// </summary>
  public class UsingsSettings : IXmlExternalizable
  {
    private bool myAddImportsToDeepestScope;
    private bool myAllowAlias;
    private bool myPreferQualifiedReference;
    private bool mySortUsings;
    private bool myKeepNontrivialAlias;
    private string[] myKeepImports;
    private string[] myMandatoryImports;

    /// <summary>
    /// Defaults: aliases allowed, usings sorted and nontrivial aliases kept; deepest-scope imports
    /// and qualified references are off.
    /// </summary>
    public UsingsSettings()
    {
      this.myAddImportsToDeepestScope = false;
      this.myAllowAlias = true;
      this.myPreferQualifiedReference = false;
      this.mySortUsings = true;
      this.myKeepNontrivialAlias = true;

      // The import lists start as empty arrays rather than null.
      string[] t = new string[0];
      this.myKeepImports = t;
      t = new string[0];
      this.myMandatoryImports = t;
    }

    [JetBrains.MelbeTra.Util.ReflectionUtil.Externalizable]
    public bool AddImportsToDeepestScope
    {
      get { return this.myAddImportsToDeepestScope; }
      set { this.myAddImportsToDeepestScope = value; }
    }

    [JetBrains.MelbeTra.Util.ReflectionUtil.Externalizable]
    public bool AllowAlias
    {
      get { return this.myAllowAlias; }
      set { this.myAllowAlias = value; }
    }

    [JetBrains.MelbeTra.Util.ReflectionUtil.Externalizable]
    public bool PreferQualifiedReference
    {
      get { return this.myPreferQualifiedReference; }
      set { this.myPreferQualifiedReference = value; }
    }

    [JetBrains.MelbeTra.Util.ReflectionUtil.Externalizable]
    public bool SortUsings
    {
      get { return this.mySortUsings; }
      set { this.mySortUsings = value; }
    }

    [JetBrains.MelbeTra.Util.ReflectionUtil.Externalizable]
    public string[] KeepImports
    {
      get { return this.myKeepImports; }
      // The setter stores the caller's array reference, so later changes to that array show up
      // here.
      set { this.myKeepImports = value; }
    }

    [JetBrains.MelbeTra.Util.ReflectionUtil.Externalizable]
    public string[] MandatoryImports
    {
      get { return this.myMandatoryImports; }
      set { this.myMandatoryImports = value; }
    }

    [JetBrains.MelbeTra.Util.ReflectionUtil.Externalizable]
    public bool KeepNontrivialAlias
    {
      get { return myKeepNontrivialAlias; }
      set { myKeepNontrivialAlias = value; }
    }

    public void ReadFromXml(System.Xml.XmlElement element)
    {
 	    // Fills every Externalizable property from the element by reflection.
 	    ReflectionUtil.ReadSimpleXml(element, this);;
    }

    /// <summary>
    /// Returns true when the element has any child nodes or attributes after writing, including any
    /// it already had before the call.
    /// </summary>
    public bool WriteToXml(System.Xml.XmlElement element)
    {
      WriteToXml(element.OwnerDocument, element);
      return element.HasChildNodes || element.Attributes.Count > 0;
    }

    public void WriteToXml(System.Xml.XmlDocument document, System.Xml.XmlElement element)
    {
      ReflectionUtil.WriteSimpleXml(document, element, this);
    }
  }
}
