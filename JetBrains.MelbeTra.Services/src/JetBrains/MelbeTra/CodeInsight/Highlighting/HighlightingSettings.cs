/*
 * Holds the editor's highlighting options and saves them to XML and loads them back. The options
 * are an on/off flag, the names of regions to skip, and a per-kind table of how each warning kind
 * is shown. Simple properties go through ReflectionUtil's reflective XML read and write. The
 * warning table is written by hand as one child element per stored kind, and read back the same
 * way. Clone gives an independent copy, so a caller can edit the copy and assign it to the
 * settings manager without changing the object in use.
 */
using System;
using System.Collections;
using System.Xml;
using JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.UI;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.CodeInsight.Highlighting
{
  public class HighlightingSettings : ICloneable, IXmlExternalizable
  {
    /// <summary>
    /// Shared default list. A new instance starts with this same array, and ReadFromXml falls back
    /// to it when no SkipRegions element is present.
    /// </summary>
    private static readonly string[] ourDefaultSkipRegions = new string[]
    {
      "Windows Form Designer generated code",
      "Component Designer generated code", 
      "Designer generated code",
    };

    private bool myHighlightingEnabled;
    /// <summary>
    /// Marked for ReflectionUtil's simple XML read and write, with true as its declared default.
    /// </summary>
    [ReflectionUtil.Externalizable(DefaultValue = true)]
    public bool HighlightingEnabled
    {
      get { return myHighlightingEnabled; }
      set { myHighlightingEnabled = value; }
    }

    private string[] mySkipRegions = ourDefaultSkipRegions;

    public string[] SkipRegions
    {
      get { return mySkipRegions; }
      set { mySkipRegions = value; }
    }

    private Hashtable myWarningHighlightingOptions = new Hashtable();

    /// <summary>
    /// A kind with no stored entry reports AS_WARNING, so the table only has to hold departures
    /// from that default.
    /// </summary>
    public WarningHighlightingType GetWariningOption(WarningHighlightingKind kind)
    {
      object option = myWarningHighlightingOptions[kind];
      if (option == null)
        return WarningHighlightingType.AS_WARNING;
      return (WarningHighlightingType)option;
    }

    /// <summary>
    /// Stores a value only when the effective value changes. Setting AS_WARNING on a kind with no
    /// entry adds nothing, so that kind is not written out. A kind already stored with another type
    /// gets AS_WARNING stored explicitly.
    /// </summary>
    public void SetWariningOption(WarningHighlightingKind kind, WarningHighlightingType type)
    {
      WarningHighlightingType prevType = GetWariningOption(kind);
      if (prevType != type)
        myWarningHighlightingOptions[(object)kind] = type;
    }

    /// <summary>
    /// Gives the saved layout &lt;warningShowTypes&gt;&lt;KindName
    /// value="TypeName"/&gt;&lt;/warningShowTypes&gt;, with one child element for each stored kind.
    /// </summary>
    private static string warningShowTypes = "warningShowTypes";
    private static string attributeName = "value";

    public void ReadFromXml(XmlElement element)
    {
      ReflectionUtil.ReadSimpleXml(element, this);
      if (element == null) return;

      // Each child's element name is parsed as a kind and its value attribute as a type. Children
      // without the attribute are skipped, and a name that matches no enum member makes Enum.Parse
      // throw.
      XmlElement typesElement = (XmlElement) element.SelectSingleNode(warningShowTypes);
      if (typesElement != null)
        foreach (XmlElement typeElement in typesElement.ChildNodes)
        {
          XmlAttribute att = typeElement.Attributes[attributeName];
          if (att != null)
          {
            WarningHighlightingKind kind = (WarningHighlightingKind) Enum.Parse(typeof (WarningHighlightingKind), typeElement.Name);
            WarningHighlightingType type = (WarningHighlightingType) Enum.Parse(typeof (WarningHighlightingType), att.Value);
            myWarningHighlightingOptions[(object)kind] = type;
          }
        }

      // Only a missing SkipRegions element is handled here: the defaults are restored instead of
      // keeping whatever the object held before.
      XmlElement regionsElement = XmlUtil.SelectElement(element, "SkipRegions");
      if (regionsElement == null)
        mySkipRegions = ourDefaultSkipRegions;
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
      // Writes the reflected simple properties first, then always appends the warningShowTypes
      // element, even when no kind is stored. So the bool overload above reports true for this
      // class.
      ReflectionUtil.WriteSimpleXml(document, element, this);

      XmlElement warningTypes = document.CreateElement(warningShowTypes);
      element.AppendChild(warningTypes);

      foreach (DictionaryEntry entry in myWarningHighlightingOptions)
      {
        XmlElement typeElement = document.CreateElement(entry.Key.ToString());
        typeElement.SetAttribute(attributeName, entry.Value.ToString());
        warningTypes.AppendChild(typeElement);
      }
    }

    /// <summary>
    /// Copies the table and the skip-region array, so changes to the clone's warning options or
    /// array entries do not reach this instance.
    /// </summary>
    public object Clone()
    {
      HighlightingSettings copy = (HighlightingSettings)MemberwiseClone();
      copy.myWarningHighlightingOptions = new Hashtable(myWarningHighlightingOptions);
      copy.mySkipRegions = (string[]) mySkipRegions.Clone();
      return copy;
    }

    public string TagName
    {
      get { return "HighlightingSettings"; }
    }
  }
}
