using System.Collections.Generic;
using System.Reflection;
using JetBrains.MelbeTra.ActionManagement;
using JetBrains.MelbeTra.TabControl;
using NUnit.Framework;
using MelbeTraShell = JetBrains.MelbeTra.Shell.Shell;

namespace JetBrains.MelbeTra.ActionManagement.Tests
{
  /// <summary>
  /// The action system in the engine's test shell (TestActionManager): the handlers and actions
  /// XML of the assemblies the shell loads, the handler chain, and mnemonics.
  /// </summary>
  [TestFixture]
  public class ActionManagerTest
  {
    private static readonly Assembly ourFixtures = typeof (ActionManagmentTests.MnemonicsTest).Assembly;

    [OneTimeSetUp]
    public void SetUp()
    {
      MelbeTraShell.InitUnitTestModel();
      MelbeTraShell.Instance.Startup();
      MelbeTraShell.Instance.LoadAssemblies(typeof (ActionManager).Assembly, typeof (TabControlX).Assembly, ourFixtures);
    }

    [OneTimeTearDown]
    public void TearDown()
    {
      MelbeTraShell.Release();
    }

    /// <summary>
    /// JetBrains.MelbeTra.ActionManagement.Fixtures's DummyHandler serves two ids (Foo, Bar); unloading its assembly takes its actions away,
    /// loading it again brings them back.
    /// </summary>
    [Test]
    public void LoadedAssembliesBringTheirHandlersAndActions()
    {
      ActionManager manager = ActionManager.Instance;
      Assert.IsInstanceOf<TestActionManager>(manager);
      Assert.IsTrue(manager.UpdateAction("Foo"));
      Assert.IsTrue(manager.UpdateAction("Bar"));
      IActionGroup tabActions = (IActionGroup) manager.GetAction("TabActions");
      Assert.AreEqual(3, tabActions.ActionCount);
      Assert.IsFalse(manager.UpdateAction("TabControl.CloseTab"), "no tab control in the context");

      MelbeTraShell.Instance.UnloadAssemblies(ourFixtures);
      Assert.IsNull(manager.GetAction("Foo"));
      MelbeTraShell.Instance.LoadAssemblies(ourFixtures);
      Assert.IsTrue(manager.UpdateAction("Foo"));
    }

    private class WritingHandler : IActionHandler
    {
      private readonly int myN;
      private readonly List<int> myLog;

      public WritingHandler(int n, List<int> log)
      {
        myN = n;
        myLog = log;
      }

      public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
      {
        return true;
      }

      public virtual void Execute(IDataContext context, DelegateExecute nextExecute)
      {
        myLog.Add(myN);
        nextExecute();
      }
    }

    private class RemovingHandler : WritingHandler
    {
      private readonly IExecutableAction myAction;
      private readonly IActionHandler myToRemove;

      public RemovingHandler(int n, List<int> log, IExecutableAction action, IActionHandler toRemove) : base(n, log)
      {
        myAction = action;
        myToRemove = toRemove;
      }

      public override void Execute(IDataContext context, DelegateExecute nextExecute)
      {
        myAction.RemoveHandler(myToRemove);
        base.Execute(context, nextExecute);
      }
    }

    /// <summary>
    /// JetBrains.MelbeTra.ActionManagement.Fixtures's ActionHandlersTest: the chain runs from the handler added last; a handler removed while
    /// the chain runs is skipped, and stays removed.
    /// </summary>
    [Test]
    public void HandlersRunLastAddedFirstAndOneRemovedWhileRunningIsSkipped()
    {
      ActionManager manager = ActionManager.Instance;
      IExecutableAction action = manager.CreateAction("TEST", new ActionPresentation("TEST", null, true));
      List<int> log = new List<int>();
      IActionHandler second = null;
      for (int i = 0; i < 4; i++)
      {
        WritingHandler handler = new WritingHandler(i, log);
        action.AddHandler(handler);
        if (i == 2)
          second = handler;
      }
      RemovingHandler remover = new RemovingHandler(4, log, action, second);
      action.AddHandler(remover);
      manager.ExecuteAction(action);
      CollectionAssert.AreEqual(new int[] {4, 3, 1, 0}, log);

      log.Clear();
      action.RemoveHandler(remover);
      manager.ExecuteAction(action);
      CollectionAssert.AreEqual(new int[] {3, 1, 0}, log);
      manager.RemoveAction(action);
    }

    private class MenuItem : IMenuItem
    {
      private string myText;

      public MenuItem(string text)
      {
        myText = text;
      }

      public bool IsSeparator
      {
        get { return myText == "-"; }
      }

      public string Text
      {
        get { return myText; }
        set { myText = value; }
      }
    }

    /// <summary>
    /// JetBrains.MelbeTra.ActionManagement.Fixtures's MnemonicsTest: a mnemonic of its own is kept unless an earlier item has it; the others
    /// get the first free letter (first letter and consonants of the first word, then of the
    /// others); separators get none.
    /// </summary>
    [Test]
    public void MnemonicsAreKeptOrAssigned()
    {
      MenuItem[] items = {new MenuItem("&Save"), new MenuItem("&Select"), new MenuItem("Find Usages"), new MenuItem("-"), new MenuItem("Fix")};
      new MnemonicProcessor().UpdateMnemonics(items);
      string[] texts = new string[items.Length];
      for (int i = 0; i < items.Length; i++)
        texts[i] = items[i].Text;
      CollectionAssert.AreEqual(new string[] {"&Save", "Se&lect", "&Find Usages", "-", "Fi&x"}, texts);
    }
  }
}
