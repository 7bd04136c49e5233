/*
 * Declares one method configuring an object from an XmlElement.
 */
using System.Xml;

namespace JetBrains.MelbeTra.Util
{
  public interface IXmlConfigurable
  {
    void ConfigureFromXml(XmlElement element);
  }
}
