/*
 * Checks how EventDispatcher handles listener changes made while an event is being raised. Each
 * test calls Initialize, registers three listeners that append tags to a shared log, raises once
 * and compares the log. The order of the tags records which listeners ran and when.
 */
using System.Text;
using JetBrains.MelbeTra.Util.Events;
using NUnit.Framework;


namespace JetBrains.MelbeTra.Util.Test
{
  [TestFixture]
  public class EventDispatcherTest
  {
    private StringBuilder myBuilder;
    private EventDispatcher myEventDispatcher;

    /// <summary>
    /// Each test calls this first, so every test gets an empty log and a dispatcher with no
    /// listeners.
    /// </summary>
    public void Initialize() {
      myBuilder = new StringBuilder();
      myEventDispatcher = new EventDispatcher();
    }

    private delegate void Listener();
    
    [Test]
    public void testRemoveListener1() {
      Initialize();

      myEventDispatcher.AddListener(new Listener(RemoveListener1_Listener1));
      myEventDispatcher.AddListener(new Listener(RemoveListener1_Listener2));
      myEventDispatcher.AddListener(new Listener(RemoveListener1_Listener3));
      myEventDispatcher.RaiseEvent();

      // A listener removing itself during the raise does not stop the listeners after it from
      // running.
      Assert.AreEqual("[1][2][3]", myBuilder.ToString());
    }

    private void RemoveListener1_Listener1() {
      myBuilder.Append("[1]");
      // A new delegate for the same method and target compares equal to the registered one, so
      // this removes Listener1.
      myEventDispatcher.RemoveListener(new Listener(RemoveListener1_Listener1));
    }

    private void RemoveListener1_Listener2() {
      myBuilder.Append("[2]");
    }

    private void RemoveListener1_Listener3() {
      myBuilder.Append("[3]");
    }
    
    [Test]
    public void testRemoveListener2() {
      Initialize();

      myEventDispatcher.AddListener(new Listener(RemoveListener2_Listener1));
      myEventDispatcher.AddListener(new Listener(RemoveListener2_Listener2));
      myEventDispatcher.AddListener(new Listener(RemoveListener2_Listener3));
      myEventDispatcher.RaiseEvent();

      // Removing a listener that has not yet been called in the current raise prevents that call.
      Assert.AreEqual("[1][2]", myBuilder.ToString());
    }

    private void RemoveListener2_Listener1() {
      myBuilder.Append("[1]");
    }

    private void RemoveListener2_Listener2() {
      myBuilder.Append("[2]");
      myEventDispatcher.RemoveListener(new Listener(RemoveListener2_Listener3));
    }

    private void RemoveListener2_Listener3() {
      myBuilder.Append("[3]");
    }
    
    [Test]
    public void testDispatchPending() {
      Initialize();

      myEventDispatcher.AddListener(new Listener(DispatchPending_Listener1));
      myEventDispatcher.AddListener(new Listener(DispatchPending_Listener2));
      myEventDispatcher.AddListener(new Listener(DispatchPending_Listener3));
      myEventDispatcher.RaiseEvent();

      // Listener3 runs inside Listener1's DispatchPendingEvents call, then Listener2 runs, and
      // Listener3 is not called a second time.
      Assert.AreEqual("[1..1][3][1..2][2]", myBuilder.ToString());
    }

    private void DispatchPending_Listener1() {
      myBuilder.Append("[1..1]");
      myEventDispatcher.DispatchPendingEvents(new Listener(DispatchPending_Listener3));
      myBuilder.Append("[1..2]");
    }

    private void DispatchPending_Listener2() {
      myBuilder.Append("[2]");
    }

    private void DispatchPending_Listener3() {
      myBuilder.Append("[3]");
    }
    
    [Test]
    public void testRemoveInDispatchPending() {
      Initialize();

      myEventDispatcher.AddListener(new Listener(RemoveInDispatchPending_Listener1));
      myEventDispatcher.AddListener(new Listener(RemoveInDispatchPending_Listener2));
      myEventDispatcher.AddListener(new Listener(RemoveInDispatchPending_Listener3));
      myEventDispatcher.RaiseEvent();

      // The log matches testDispatchPending: Listener3 removing itself after being dispatched
      // early changes nothing in the log.
      Assert.AreEqual("[1..1][3][1..2][2]", myBuilder.ToString());
    }

    private void RemoveInDispatchPending_Listener1() {
      myBuilder.Append("[1..1]");
      myEventDispatcher.DispatchPendingEvents(new Listener(RemoveInDispatchPending_Listener3));
      myBuilder.Append("[1..2]");
    }

    private void RemoveInDispatchPending_Listener2() {
      myBuilder.Append("[2]");
    }

    private void RemoveInDispatchPending_Listener3() {
      myBuilder.Append("[3]");
      myEventDispatcher.RemoveListener(new Listener(RemoveInDispatchPending_Listener3));
    }
  }
}
