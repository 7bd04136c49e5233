using System.Xml;

namespace PerformanceTest
{
  /// <summary>
  /// A runner of performance tests: set up from the configuration and test nodes, then runs a test
  /// and gives the time it measured.
  /// </summary>
  public interface IPerformanceTestRunner
  {
    void Initialize(XmlNode configNode, XmlNode testNode);
    int RunTest(object testInstance);
  }
}
