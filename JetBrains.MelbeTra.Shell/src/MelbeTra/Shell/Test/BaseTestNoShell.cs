/*
 * Base class for NUnit fixtures that run without a shell, finding test data under a shared base
 * path plus a per-fixture relative path. Check writes the produced text to a ".tmp" file and
 * passes it to TestUtil to compare with the ".gold" file, along with FailTestIfCheckFails.
 * DoNamedTest and DoNamedTest2 take the test name from the calling [Test] method found on the
 * stack and pass it to DoOneTest, which subclasses override.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Util.Test;
using NUnit.Framework;

namespace JetBrains.MelbeTra.Shell.Test
{
  [TestFixture]
  public abstract class BaseTestNoShell
  {
    public static string BaseTestDataPath
    {
      get { return TestUtil.BaseTestDataPath; }
    }

    protected string TestDataPath
    {
      get { return Path.Combine(BaseTestDataPath, RelativeTestDataPath); }
    }

    protected abstract string RelativeTestDataPath { get; }

    protected virtual bool FailTestIfCheckFails
    {
      get { return true; }
    }

    [SetUp]
    public virtual void SetUp()
    {
    }

    [TearDown]
    public virtual void TearDown()
    {
      // Collecting, waiting for finalizers and collecting again also frees objects that stayed
      // alive only until their finalizers ran, so one test's garbage does not carry into the next.
      GC.Collect();
      GC.WaitForPendingFinalizers();
      GC.Collect();
    }

    protected string CopyTestDataDirectoryToTemp(string relativeTestDirectoryPath)
    {
      string testFileDirectory = GetTestDataFilePath(relativeTestDirectoryPath);
      // GetTempFileName creates an empty file with a unique name, and deleting it leaves that path
      // free to become the target directory.
      string targetDir = Path.GetTempFileName();
      File.Delete(targetDir);
      IOUtil.CopyDirectory(testFileDirectory, targetDir);

      return targetDir;
    }

    protected virtual string GetRuntimeEnvironmentVersionForGoldTestData()
    {
      Version runtimeVersion = Environment.Version;
      // Keeps only major.minor, so runtime 2.0.50727 gives "2.0".
      return runtimeVersion.Major + "." + runtimeVersion.Minor;
    }

    public string GetTestDataFilePath(string shortName)
    {
      return Path.Combine(TestDataPath, shortName);
    }

    protected string[] ExpandRelativePaths(string[] testDataFiles)
    {
      ArrayList arraylist = new ArrayList();
      foreach (string str in testDataFiles)
        arraylist.Add(GetTestDataFilePath(str));

      return (string[]) arraylist.ToArray(typeof(string));
    }

    protected virtual string GetGoldTestDataPath(string fileName)
    {
      return GetTestDataFilePath(fileName + ".gold");
    }

    private void CheckInternal(string fileName, string failureDescription, bool caseSensitive)
    {
      // By default a test named Foo compares Foo.tmp with Foo.gold in the same test data folder.
      TestUtil.CheckTempFileAgainstGoldFile(GetTestDataFilePath(fileName + ".tmp"),
        GetGoldTestDataPath(fileName), failureDescription, caseSensitive, FailTestIfCheckFails);
    }

    public void Check(string fileName, string failureDescription)
    {
      CheckInternal(fileName, failureDescription, true);
    }

    protected void Check(string fileName, string contents, string failureDescription)
    {
      Check(fileName, contents, failureDescription, true);
    }

    protected void Check(string testName, string contents, string failureDescription, bool caseSensitive)
    {
      StreamWriter sw = new StreamWriter(GetTestDataFilePath(testName + ".tmp"));
      sw.Write(contents);
      sw.Close();
      CheckInternal(testName, failureDescription, caseSensitive);
    }

    protected virtual void DoOneTest(string testName)
    {
      // This always fails, so subclasses that use DoNamedTest or DoNamedTest2 must override it.
      Assertion.Assert("Not implemented in this test", false);
    }

    protected void DoNamedTest()
    {
      string testName = TestMethodName;
      DoOneTest(testName);
    }

    protected void DoNamedTest2()
    {
      Assert.IsTrue(TestMethodName.StartsWith("Test") || TestMethodName.StartsWith("test"),
        "Test method name should start with prefix 'Test' to use 'DoNamedTest2'");
      // Drops the four-letter prefix, so TestParser runs DoOneTest("Parser").
      string testName = TestMethodName.Substring(4);
      DoOneTest(testName);
    }

    protected string TestMethodName
    {
      get
      {
        // Walks outward from here to the first frame whose method carries NUnit's TestAttribute,
        // matched by full type name, so this only works when reached from a [Test] method.
        StackTrace stackTrace = new StackTrace();
        StackFrame stackFrame = null;
        for (int i = 0; i < stackTrace.FrameCount; ++i)
        {
          StackFrame frame = stackTrace.GetFrame(i);
          MethodBase methodBase = frame.GetMethod();
          if (methodBase != null)
          {
            foreach (object customAttribute in methodBase.GetCustomAttributes(false))
              if (customAttribute.GetType().FullName == "NUnit.Framework.TestAttribute")
              {
                stackFrame = frame;
                goto loopend;
              }
          }
        }
      loopend:
        Assertion.Assert("Invalid call", stackFrame != null);
        return stackFrame.GetMethod().Name;
      }
    }
  }
}
