/*
 * Collects closing handlers for one object, ignoring duplicates, and polls them in registration
 * order. The first handler that returns false vetoes the close. With no veto, including when there
 * are no handlers, the result is true.
 */
using System;
using System.Collections;

namespace JetBrains.MelbeTra.WindowManagement
{
  public class ObjectClosingEventDispatcher
  {
    private object myObject;
    private ArrayList myListeners = new ArrayList ();

    public ObjectClosingEventDispatcher (object o)
    {
      myObject = o;
    }

    public void AddListener (ObjectClosingHandler handler)
    {
      if (!myListeners.Contains (handler))
        myListeners.Add (handler);
    }

    public void RemoveListener (ObjectClosingHandler handler)
    {
      myListeners.Remove (handler);
    }

    public bool Dispatch ()
    {
      foreach (ObjectClosingHandler handler in myListeners)
        if (!handler (myObject)) 
          return false;
      return true;
    }
  }
}
