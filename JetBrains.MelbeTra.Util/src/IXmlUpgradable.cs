/*
 * Declares an OldTagName property and an upgrade method taking an XmlElement.
 */
using System.Xml;

namespace JetBrains.MelbeTra.Util
{
  public interface IXmlUpgradable
  {
    string OldTagName { get; }
    void UpgradeFromXml(XmlElement element);
  }
}
