/*
 * Counts which completion items are chosen in each completion context, so later completions can
 * rank suggestions. Statistics are keyed by the context identifier, and each key holds a priority
 * list of the chosen items' type-in names. The whole map is saved to and loaded from XML as one
 * ItemStatistics element per key. Contexts without an identifier are neither recorded nor looked
 * up.
 */
using System.Collections;
using System.Xml;

using JetBrains.MelbeTra.Component;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.CodeInsight.Editor.Actions.CodeCompletion {
  public class CompletionStatisticsManager : ISolutionVisitorComponent, IXmlExternalizableComponent {
    /// <summary>
    /// Maps a context identifier string to its ItemStatistics.
    /// </summary>
    private Hashtable myItems = new Hashtable();

    public CompletionStatisticsManager() {
    }
    public void Clear() {
      myItems.Clear();
    }
    /// <summary>
    /// Returns null when the context has no identifier or nothing was recorded for it yet.
    /// </summary>
    public Hashtable GetSuggestionsMap(CodeCompletionContext context) {
      Logger.Assert(context != null);
      string contextIdentifier = context.ContextIdentifier;
      if (contextIdentifier == null) {
        return null;
      }
      if (myItems[contextIdentifier] == null) {
        return null;
      }
      return ((ItemStatistics)myItems[contextIdentifier]).GetSuggestions();
    }
    /// <summary>
    /// Records one choice: the item's type-in name gains priority under the context's identifier,
    /// and the entry is created on first use.
    /// </summary>
    public void AddStatistics(CodeCompletionContext context, LookupItemBase item) {
      Logger.Assert(context != null);
      string contextIdentifier = context.ContextIdentifier;
      if (contextIdentifier == null) {
        return;
      }
      string auxInfo = item.TypeInName;
      if (myItems[contextIdentifier] == null) {
        myItems[contextIdentifier] = new ItemStatistics();
      }
      ((ItemStatistics)myItems[contextIdentifier]).Add(auxInfo);
    }

    #region ISolutionComponent implementation
    /// <summary>
    /// The solution lifecycle methods do nothing; statistics live only in memory and in XML.
    /// </summary>
    public void SolutionBeforeOpened(ISolutionVisitor solutionVisitor) {}
    public void AfterSolutionOpened() {}
    public void BeforeSolutionClosed() {}
    public void Init() {}
    public void Dispose() {}
    #endregion
    #region IXmlExternalizable implementation
    /// <summary>
    /// Existing statistics are cleared before reading, so a null element leaves the map empty
    /// rather than unchanged.
    /// </summary>
    public void ReadFromXml(XmlElement element) {
      myItems.Clear();
      if (element == null) {
        return;
      }
      XmlNodeList nodes = element.SelectNodes("ItemStatistics");
      foreach(XmlElement node in nodes) {
        // Each element's "item" attribute is the context identifier, written by WriteToXml below.
        string item = node.Attributes["item"].Value;
        ItemStatistics stat = new ItemStatistics();
        stat.ReadFromXml(node);
        myItems[item] = stat;
      }
    }
    /// <summary>
    /// The form the component container calls: writes through the method below and tells
    /// whether anything was written.
    /// </summary>
    public bool WriteToXml(System.Xml.XmlElement element) {
      WriteToXml(element.OwnerDocument, element);
      return element.HasChildNodes || element.Attributes.Count > 0;
    }

    /// <summary>
    /// With a null document or element nothing is written.
    /// </summary>
    public void WriteToXml(XmlDocument document, XmlElement element) {
      if (element == null || document == null) {
        return;
      }
      foreach(string item in myItems.Keys) {
        ItemStatistics resultList = (ItemStatistics)myItems[item];
        XmlElement el = document.CreateElement("ItemStatistics");
        element.AppendChild(el);
        XmlAttribute attribute = document.CreateAttribute("item");
        attribute.Value = item;
        el.Attributes.Append(attribute);
        resultList.WriteToXml(document, el);
      }
    }
    #endregion
    #region IXmlExternalizableComponent implementation
    public string TagName {
      get { return "CompletionStatisticsManager"; }
    }
    #endregion

    /// <summary>
    /// Per-context statistics: a priority list of type-in names whose priority rises each time a
    /// name is added.
    /// </summary>
    private class ItemStatistics : IXmlExternalizable {
      private PriorityStringList myList = new PriorityStringList();
      public void Add(string item) {
        myList.IncreasePriority(item);
      }
      /// <summary>
      /// Returns the priority list's own table of items.
      /// </summary>
      public Hashtable GetSuggestions() {
        return myList.Items;
      }

      #region IXmlExternalizable implementation
      public void ReadFromXml(XmlElement element) {
        if (element == null) {
          return;
        }
        myList.ReadFromXml(element);
      }
      /// <summary>
      /// The form the component container calls: writes through the method below and tells
      /// whether anything was written.
      /// </summary>
      public bool WriteToXml(System.Xml.XmlElement element) {
        WriteToXml(element.OwnerDocument, element);
        return element.HasChildNodes || element.Attributes.Count > 0;
      }

      public void WriteToXml(XmlDocument document, XmlElement element) {
        myList.WriteToXml(element);
      }
      #endregion
    }
  }
}
