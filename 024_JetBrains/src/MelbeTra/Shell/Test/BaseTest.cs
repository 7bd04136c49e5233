using NUnit.Framework;

namespace JetBrains.MelbeTra.Shell.Test
{
  /// <summary>
  /// A test over a started test shell. The shell is made once per test process, so the assemblies it
  /// has loaded and the containers registered with it live across tests; the program's own assembly
  /// is loaded into it, as a started program loads its assembly list.
  /// </summary>
  public abstract class BaseTest : BaseTestNoShell
  {
    static BaseTest()
    {
      Shell.InitUnitTestModel();
      Shell.Instance.Startup();
      Shell.Instance.LoadAssemblies(typeof (BaseTest).Assembly);
    }

    /// <summary>
    /// A fixture without test data reads from the base test data folder.
    /// </summary>
    protected override string RelativeTestDataPath
    {
      get { return ""; }
    }

    public override void TearDown()
    {
      TestShell testShell = Shell.Instance as TestShell;
      if (testShell != null)
        testShell.TearDown();
      base.TearDown();
    }
  }
}
