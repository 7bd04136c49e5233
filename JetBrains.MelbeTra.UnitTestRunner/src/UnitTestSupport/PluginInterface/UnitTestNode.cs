namespace JetBrains.MelbeTra.UnitTestSupport.PluginInterface
{
  /// <summary>
  /// An element of the unit tests: a test class (fixture) or a test method in it.
  /// </summary>
  public class UnitTestNode
  {
    public enum Type
    {
      UnknownUnitTestElement,
      UnitTestClass,
      UnitTest
    }
  }
}
