/*
 * Declares XML read and write; ReadFromXml accepts null, WriteToXml returns bool.
 */
using System.Xml;

namespace JetBrains.MelbeTra.Util
{
  public interface IXmlExternalizable
  {
    void ReadFromXml([Nullable] XmlElement element);
    bool WriteToXml(XmlElement element);
  }
}
