using EnvDTE80;

namespace JetBrains.MelbeTra.UnitTestSupport.PluginInterface
{
  /// <summary>
  /// Tells the tests of one test framework in a file's code model: its test classes and test methods.
  /// </summary>
  public interface IUnitCodeExplorer
  {
    bool IsTestFixture(CodeClass2 codeClass);

    bool IsTestMethod(CodeFunction2 codeFunction);
  }
}
