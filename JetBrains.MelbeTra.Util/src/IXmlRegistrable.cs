/*
 * Declares registration from an XmlElement plus an extra-data dictionary.
 */
using System.Collections;
using System.Xml;

namespace JetBrains.MelbeTra.Util
{
  public interface IXmlRegistrable
  {
    void RegisterFromXml(XmlElement element, IDictionary extraData);
  }
}
