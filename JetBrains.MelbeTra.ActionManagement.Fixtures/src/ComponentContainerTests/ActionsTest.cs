/*
 * Records the action manager's contents at three points: after all actions are cleared, after the
 * test assembly is loaded through the shell, and after it is unloaded. That assembly contains the
 * two ActionHandler-attributed classes below. The three dumps written to the .tmp file therefore
 * show what loading and unloading it changes in the registered actions.
 */
using System.IO;
using System.Reflection;

using JetBrains.MelbeTra.ActionManagement;
using JetBrains.MelbeTra.Shell;

using NUnit.Framework;

namespace JetBrains.MelbeTra.ComponentContainerTests {
  [TestFixture]
  public class ActionsTest : Shell.Test.BaseTest {
    /// <summary>
    /// Exposes the current dump writer to other code while test1 runs, and is set back to null
    /// afterwards.
    /// </summary>
    public static StreamWriter Writer;

    protected override string RelativeTestDataPath {
      get { return @"ActionManager"; }
    }

    [Test]
    public void test1() {
      const string testName = "test1";

      TestActionManager actionManager = TestActionManager.Instance;
      actionManager.RemoveAllActions();
      using(StreamWriter writer = new StreamWriter(TestDataPath + "\\" + testName + ".tmp")) {
        Writer = writer;
        actionManager.Dump(writer);
        writer.WriteLine();

        // This flag is switched on only around the load and unload. The finally block switches it
        // off again even if either call throws.
        actionManager.ProcessTypesLoading = true;

        try {
          Shell.Shell.Instance.LoadAssemblies(new Assembly[] {Assembly.GetExecutingAssembly()});
          actionManager.Dump(writer);
          writer.WriteLine();

          Shell.Shell.Instance.UnloadAssemblies(new Assembly[] {Assembly.GetExecutingAssembly()});
          actionManager.Dump(writer);
          writer.WriteLine();
        }
        finally {
          actionManager.ProcessTypesLoading = false;
        }
      }
      Writer = null;
      Check(testName, "actions failed");
    }
  }

  #region DumpAction

  [ActionHandler(new[] {"DumpActions"})]
  internal class DumpActionHandler: IActionHandler
  {
    #region IActionHandler Members

    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      return true;
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
    }

    #endregion
  }

  #endregion

  #region multiple handlers for action

  /// <summary>
  /// A single handler class bound by its attribute to two action names, Foo and Bar. Its Update
  /// returns true and its Execute does nothing.
  /// </summary>
  [ActionHandler(new[] {"Foo", "Bar"})]
  internal class DummyHandler: IActionHandler
  {
    #region IActionHandler Members

    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      return true;
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
    }

    #endregion
  }

  #endregion
}
