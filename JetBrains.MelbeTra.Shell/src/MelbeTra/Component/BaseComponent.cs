using System.Text;
using System.Xml;

namespace JetBrains.MelbeTra.Component
{
  /// <summary>
  /// A component with nothing to set up or release; subclasses override what they need. It logs the
  /// calls of its life cycle (reading its settings, Init, Dispose) for tests to read.
  /// </summary>
  public abstract class BaseComponent : IXmlExternalizableComponent
  {
    protected readonly StringBuilder myLog = new StringBuilder();

    public virtual void Init()
    {
      myLog.Append("Init()");
    }

    public virtual void Dispose()
    {
      myLog.Append("Dispose()");
    }

    public virtual string TagName
    {
      get { return GetType().Name; }
    }

    public virtual void ReadFromXml(XmlElement element)
    {
      myLog.Append("ReadFromXml()");
    }

    public virtual bool WriteToXml(XmlElement element)
    {
      return false;
    }

    public string GetLogAndClear()
    {
      string log = myLog.ToString();
      myLog.Length = 0;
      return log;
    }
  }
}
