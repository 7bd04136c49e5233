using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Threading;
using JetBrains.MelbeTra.Actions;
using JetBrains.MelbeTra.Actions.Impl;
using JetBrains.MelbeTra.Component;
using JetBrains.MelbeTra.UI;
using JetBrains.MelbeTra.ProjectModel.Test;
using NUnit.Framework;
using TheShell = JetBrains.MelbeTra.Shell.Shell;

namespace DupCodeSearch.Tests
{
  /// <summary>
  /// The job: the editor action run on a solution of the test shell, under its progress window,
  /// writing its log. The test shell holds every lock, so Prepare (which refuses to run inside a
  /// write action) is left out. Needs a display (Xvfb).
  /// </summary>
  [TestFixture, Apartment(ApartmentState.STA)]
  public class SearchDupCodeActionTest : BaseTestWithSingleProject
  {
    private string myLog;

    protected override string LocalTestDataPath
    {
      get { return Path.Combine(TestContext.CurrentContext.TestDirectory, "Data"); }
    }

    /// <summary>
    /// The test shell has no UI; the progress window needs the host's (see HostUIManager).
    /// </summary>
    [OneTimeSetUp]
    public void GiveTheShellAUI()
    {
      if (UIManager.Instance == null)
        typeof (ComponentContainer).GetMethod("SetInstance", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(TheShell.Instance, new object[] {typeof (UIManager), new HostUIManager()});
    }

    /// <summary>The full path: the fixture base keeps a bare name as it is when no test data path is set.</summary>
    private string Data(string name)
    {
      return Path.Combine(LocalTestDataPath, name);
    }

    [Test]
    public void LogsTheStatementRunsTwoFilesShare()
    {
      // The action writes c:\TEMP\DupCode.log and needs the folder; under Mono that path is
      // relative (MONO_IOMAP=all reads it as c:/TEMP/DupCode.log), so it lands in a fresh current
      // directory.
      string oldDirectory = Environment.CurrentDirectory;
      string directory = Path.Combine(Path.GetTempPath(), "dupcode-" + Guid.NewGuid().ToString("N"));
      Directory.CreateDirectory(directory);
      Environment.CurrentDirectory = directory;
      try
      {
        Directory.CreateDirectory("c:/TEMP");
        DoTestSolution(new string[] {Data("Orders.cs"), Data("Invoices.cs"), Data("OrderForm.cs")});
      }
      finally
      {
        Environment.CurrentDirectory = oldDirectory;
        Directory.Delete(directory, true);
      }

      string orders = Data("Orders.cs");
      string invoices = Data("Invoices.cs");
      StringAssert.StartsWith("found 2 duplicate groups", myLog);
      StringAssert.Contains("group #2", myLog);
      // The run of six statements, enlarged from its first five, and the run of the last five.
      StringAssert.Contains(orders + " lines 9-14", myLog);
      StringAssert.Contains(invoices + " lines 13-18", myLog);
      StringAssert.Contains(orders + " lines 10-14", myLog);
      StringAssert.Contains(invoices + " lines 14-18", myLog);
      // Files named *form.cs are left out of the search.
      StringAssert.DoesNotContain("OrderForm.cs", myLog);
    }

    protected override void DoTest(TestProject project)
    {
      Hashtable data = new Hashtable();
      data[DataConstants.SOLUTION] = Solution;
      IDataContext context = new DataContext(new DictionaryDataProvider(data));
      SearchDupCodeAction action = new SearchDupCodeAction();
      Assert.IsTrue(action.IsAvailable(context));
      action.Execute(context);
      myLog = File.ReadAllText(@"c:\TEMP\DupCode.log");
    }
  }
}
