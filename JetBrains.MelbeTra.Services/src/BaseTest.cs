using System.Diagnostics;
using System.IO;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Util;
using csUnit;
using JetBrains.MelbeTra.Util.Test;

public abstract class BaseTest
{
  /// <summary>
  /// The fixture's folder below the test data folder. The older fixtures name it LocalTestDataPath,
  /// the newer ones RelativeTestDataPath; either answers for both, and without one it is the test
  /// data folder itself.
  /// </summary>
  protected virtual string LocalTestDataPath
  {
    get { return RelativeTestDataPath; }
  }

  protected virtual string RelativeTestDataPath
  {
    get { return ""; }
  }

  public string GetTestDataFilePath(string shortName)
  {
    return GetFullTestName(shortName);
  }

  /// <summary>
  /// The fixture's test data folder and a test's gold file there, as the newer fixtures name them.
  /// </summary>
  protected string TestDataPath
  {
    get { return GetTestDirectory().FullName; }
  }

  protected virtual string GetGoldTestDataPath(string fileName)
  {
    return GetFullTestName(fileName + ".gold");
  }

  /// <summary>
  /// The static constructor runs once per test process, before any derived test uses
  /// Shell.Instance, so every test runs against the unit-test shell model.
  /// </summary>
  static BaseTest()
  {
    Shell.InitUnitTestModel();
    Shell.Instance.Startup();
  }

        [csUnit.TearDown]
        [NUnit.Framework.TearDown]
  public void CleanUp()
  {
    // Only a test shell is torn down; any other shell model is left running.
    JetBrains.MelbeTra.Shell.Test.TestShell testShell = Shell.Instance as JetBrains.MelbeTra.Shell.Test.TestShell;
    if (testShell != null)
    {
      testShell.TearDown();
    }
  }

  protected string GetFullTestName(string shortName)
  {
    return Path.Combine(GetTestDirectory().FullName, shortName);
  }

  protected DirectoryInfo GetTestDirectory()
  {
    return new DirectoryInfo(Path.Combine(PathUtil.TestDataPath, LocalTestDataPath));
  }

  protected void WriteGoldFile(string testName, string contents)
  {
    StreamWriter sw = new StreamWriter(GetFullTestName(testName) + ".gold");
    sw.Write(contents);
    sw.Close();
  }

  /// <summary>
  /// Compares the ".tmp" output with the stored ".gold" file of the same test name.
  /// </summary>
  public void Check(string testName, string failureDescription)
  {
    // Line by line and case-sensitive; a mismatch throws, a match deletes the ".tmp" file.
    TestUtil.CheckTempFileAgainstGoldFile(GetFullTestName(testName + ".tmp"),
      GetFullTestName(testName + ".gold"), failureDescription, true, true);
  }

  public void Check(string testName, string failureDescription, string contents)
  {
    StreamWriter sw = new StreamWriter(GetFullTestName(testName + ".tmp"));
    sw.Write(contents);
    sw.Close();
    Check(testName, failureDescription);
  }

  protected virtual void DoOneTest(string testName)
  {
    NUnit.Framework.Assertion.Assert("Not implemented in this test", false);
  }

  protected void DoNamedTest()
  {
    string testName = NamedTestName();
    DoOneTest(testName);
  }

  protected void DoNamedTest2()
  {
    // Drops the leading "Test", so a method named TestFoo runs the data named Foo.
    string testName = NamedTestName().Substring("Test".Length);
    DoOneTest(testName);
  }

  /// <summary>
  /// Walks up the call stack to the first method carrying exactly one NUnit Test attribute and
  /// returns its name; asserts when no such frame exists.
  /// </summary>
  private string NamedTestName()
  {
    StackTrace st = new StackTrace();
    StackFrame testCaller = null;
    for (int i = 0; i < st.FrameCount; i++)
    {
      StackFrame sf = st.GetFrame(i);
      System.Reflection.MethodBase mb = sf.GetMethod();
      if (mb != null)
      {
        object[] atts = mb.GetCustomAttributes(typeof(NUnit.Framework.TestAttribute), false);
        if (atts.Length == 1)
        {
          testCaller = sf;
          break;
        }
      }
    }
    NUnit.Framework.Assertion.Assert("Invalid call", testCaller != null);
    return testCaller.GetMethod().Name;
  }
}
