/*
 * Declares ordering of dictionary entries and writing each entry under a parent XmlElement.
 */
using System.Collections;
using System.Xml;

namespace JetBrains.MelbeTra.Util
{
  public interface IXmlDictionaryExternalizer
  {
    int Compare(DictionaryEntry x, DictionaryEntry y);
    void WriteToXml(XmlElement parent, DictionaryEntry entry);
  }
}
