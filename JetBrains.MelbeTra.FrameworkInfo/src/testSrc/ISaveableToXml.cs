/*
 * Lets test helpers write any result under a given XML node.
 */
using System.Xml;

namespace JetBrains.MelbeTra.FrameworkInfo.testSrc
{
    public interface ISaveableToXml
    {
        void SaveToXml(XmlNode parent);
    }
}
