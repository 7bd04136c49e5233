/*
 * Tests that several handlers attached to one action all run when it executes, and that one
 * handler can be removed while the chain is running. Each test creates a "TEST" action from the
 * shared ActionManager singleton. It then attaches handlers that append a numbered line to a .tmp
 * file next to the gold data path, executes the action and calls Check. MyHandler1 writes its
 * number and then calls nextExecute, and MyHandler2 first removes a chosen handler from the
 * action.
 */
using System.Drawing;
using System.IO;

using JetBrains.MelbeTra.ActionManagement;

using NUnit.Framework;

namespace JetBrains.MelbeTra.ActionManagmentTests
{
  [TestFixture]
  public class ActionHandlersTest : Shell.Test.BaseTest
  {
    protected override string RelativeTestDataPath
    {
      get { return @"ActionManager\Handlers"; }
    }

    [Test]
    public void test01()
    {
      string actionName = "TEST";
      ActionManager actionManager = ActionManager.Instance;
      IExecutableAction action = actionManager.CreateAction(actionName, new ActionPresentation(actionName, (Image)null, true));
      string testDataPath = GetGoldTestDataPath("test01");
      string tempPath = Path.ChangeExtension(testDataPath, ".tmp");
      // Disposing the writer at the end of this block flushes it before Check runs, so every
      // handler line is in the .tmp file by then.
      using(StreamWriter writer = new StreamWriter(tempPath))
      {
        for(int i = 0; i < 5; i++)
        {
          MyHandler1 handler1 = new MyHandler1(i, writer);
          action.AddHandler(handler1);
        }
        actionManager.ExecuteAction(action);
      }
      Check("test01", "Failed");
    }

    [Test]
    public void test02()
    {
      string actionName = "TEST";
      ActionManager actionManager = ActionManager.Instance;
      IExecutableAction action = actionManager.CreateAction(actionName, new ActionPresentation(actionName, (Image)null, true));
      string testDataPath = GetGoldTestDataPath("test02");
      string tempPath = Path.ChangeExtension(testDataPath, ".tmp");
      using(StreamWriter writer = new StreamWriter(tempPath))
      {
        // Keeps the handler numbered 2. MyHandler2, numbered 4 and added last, removes it from
        // inside its own Execute, so the output records how the action behaves when a handler is
        // removed during execution.
        IActionHandler handlerToRemove = null;
        for(int i = 0; i < 4; i++)
        {
          MyHandler1 handler1 = new MyHandler1(i, writer);
          action.AddHandler(handler1);
          if (i == 2)
          {
            handlerToRemove = handler1;
          }
        }
        action.AddHandler(new MyHandler2(4, writer, action, handlerToRemove));
        actionManager.ExecuteAction(action);
      }
      Check("test02", "Failed");
    }

    private class MyHandler1: IActionHandler
    {
      private readonly int myN;
      private readonly StreamWriter myWriter;
      public MyHandler1(int n, StreamWriter writer)
      {
        myN = n;
        myWriter = writer;
      }

      public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
      {
        return true;
      }

      public virtual void Execute(IDataContext context, DelegateExecute nextExecute)
      {
        myWriter.WriteLine("handler {0}", myN);
        // Calling nextExecute hands control on to the rest of the handler chain after this
        // handler's line is written.
        nextExecute();
      }
    }
    private class MyHandler2: MyHandler1
    {
      private readonly IExecutableAction myAction;
      private readonly IActionHandler myHandlerToRemove;
      public MyHandler2(int n, StreamWriter writer, IExecutableAction action, IActionHandler handlerToRemove): base(n, writer)
      {
        myAction = action;
        myHandlerToRemove = handlerToRemove;
      }

      public override void Execute(IDataContext context, DelegateExecute nextExecute)
      {
        // The removal happens before this handler writes its own line and passes control on.
        myAction.RemoveHandler(myHandlerToRemove);
        base.Execute(context, nextExecute);
      }
    }
  }
}
