/*
 * Keeps an integer priority per string and saves it to XML as one Item child per entry, with value
 * and priority attributes.
 */
using System;
using System.Collections;
using System.Xml;

namespace JetBrains.MelbeTra.Util
{
  public class PriorityStringList : IXmlExternalizable
  {
    private Hashtable myPriorities;

    public PriorityStringList()
    {
      myPriorities = new Hashtable();
    }

    public void Add(string item, int priority)
    {
      myPriorities[item] = priority;
    }

    public void IncreasePriority(string item)
    {
      // An unknown item starts at 0: a new item gets 0, and a second call makes it 1.
      if (myPriorities.Contains(item))
      {
        myPriorities[item] = (int)myPriorities[item] + 1;
      }
      else
      {
        myPriorities[item] = 0;        
      }
    }

    /// <summary>
    /// Exposes the live table, not a copy.
    /// </summary>
    public Hashtable Items
    {
      get { return myPriorities; }
    }
    #region IXmlExternalizable Members

    public void ReadFromXml(XmlElement element)
    {
      // Earlier entries are dropped first, so a null element leaves the list empty.
      myPriorities.Clear();
      if (element == null)
        return;

      foreach (XmlElement en in element.SelectNodes("Item"))
      {
        // A missing attribute or a non-numeric priority throws, keeping the entries read so far.
        string value = en.Attributes["value"].Value;
        int priority = Convert.ToInt32(en.Attributes["priority"].Value);
        myPriorities[value] = priority;
      }
    }

    public bool WriteToXml(XmlElement element)
    {
      XmlDocument document = element.OwnerDocument;
      // Existing children of element are kept, and the order follows the hashtable's enumeration.
      foreach (string item in myPriorities.Keys)
      {
        XmlElement en = document.CreateElement("Item");

        XmlAttribute attribute1 = document.CreateAttribute("value");
        attribute1.Value = item;
        XmlAttribute attribute2 = document.CreateAttribute("priority");
        attribute2.Value = "" + (int)myPriorities[item];

        en.Attributes.Append(attribute1);
        en.Attributes.Append(attribute2);

        element.AppendChild(en);
      }
      return true;
    }
    #endregion IXmlExternalizable Members
  }
}
