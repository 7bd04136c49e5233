/*
 * Tools share an id, a close permission, visibility, and closing and closed notifications;
 * containers add tab options, and contents wrap a Windows Forms control with a description.
 * Closing is a vetoable poll through a dispatcher created for each tool, while closed is a plain
 * event. Visibility and description notify only when the value actually changes.
 */
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.WindowManagement
{
  public abstract class ToolBase
  {
    private string myId;
    private bool myCanClose = false;
    private ObjectClosingEventDispatcher myClosingEventDispatcher;
    public string Id
    {
      get
      {
        return myId;
      }
    }

    public bool CanClose
    {
      get
      {
        return myCanClose;
      }
    }

    public event ObjectClosedHandler ToolClosed;

    /// <summary>
    /// Handlers go to the dispatcher rather than to a delegate field, so one handler added twice is
    /// polled once. The dispatcher is created in the constructor, before anyone can subscribe.
    /// </summary>
    public event ObjectClosingHandler ToolClosing
    {
      add
      {
        myClosingEventDispatcher.AddListener (value);
      }
      remove
      {
        myClosingEventDispatcher.RemoveListener (value);
      }
    }

    private bool myVisible = false;
    public bool Visible
    {
      get
      {
        return myVisible;
      }
    }

    public event System.EventHandler VisibleChanged;

    /// <summary>
    /// Raises VisibleChanged only on an actual change, so setting the same value twice notifies
    /// once; only this assembly can change visibility.
    /// </summary>
    internal void SetVisible (bool visible)
    {
      if (myVisible != visible)
      {
        myVisible = visible;
        if (VisibleChanged != null)
          VisibleChanged (this, System.EventArgs.Empty);
      }
    }

    public ToolBase (string id, bool canClose)
    {
      myId = id;
      myCanClose = canClose;
      myClosingEventDispatcher = new ObjectClosingEventDispatcher (this);
    }

    /// <summary>
    /// True means no handler vetoed, which also holds when nobody subscribed.
    /// </summary>
    public bool RaiseClosing ()
    {
      return myClosingEventDispatcher.Dispatch ();
    }

    public void RaiseClosed ()
    {
      if (ToolClosed != null)
        ToolClosed (this);
    }
  }

  public class ToolContainer : ToolBase
  {
    private bool myUseTabsAlways = false;
    private bool myTabsAtTop = false;

    public bool UseTabsAlways
    {
      get
      {
        return myUseTabsAlways;
      }
    }

    public bool TabsAtTop
    {
      get
      {
        return myTabsAtTop;
      }
    }

    /// <summary>
    /// A container built this way cannot close, and its tab options stay false.
    /// </summary>
    public ToolContainer (string id) : base (id, false) {}
    public ToolContainer (string id, bool canClose, bool useTabsAlways, bool tabsAtTop) : base (id, canClose)
    {
      myUseTabsAlways = useTabsAlways;
      myTabsAtTop = tabsAtTop;
    }
  }

  public class ToolContent : ToolBase
  {
    protected string myDescription = null;
    protected System.Windows.Forms.Control myControl = null;

    public string Description
    {
      get
      {
        return myDescription;
      }
      // String comparison is by value, so assigning an equal string raises no DescriptionChanged;
      // handlers receive the new description.
      set
      {
        if (myDescription != value)
        {
          myDescription = value;
          if (DescriptionChanged != null)
            DescriptionChanged (myDescription);
        }
      }
    }

    public System.Windows.Forms.Control Control
    {
      get
      {
        return myControl;
      }
    }

    internal event StringChangedHandler DescriptionChanged;

    public ToolContent (string id, bool canClose, string description, System.Windows.Forms.Control control) : base (id, canClose)
    {
      myDescription = description;
      myControl = control;
    }
  }
}
