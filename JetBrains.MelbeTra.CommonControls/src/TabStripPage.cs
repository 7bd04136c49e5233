/*
 * A tab page that holds a rich-text caption, optional images, a content control and a Tag, and
 * knows the TabStrip that owns it. The owner is set only through SetOwner, which the page
 * collection calls as pages enter and leave it. While a page has no owner, UpdateItem and
 * ContentControl changes notify nobody and Active is false. PerformClick raises a cancellable
 * Activating, then makes the page the strip's active page and raises Activated. Close removes the
 * page from the strip's Pages and then raises Closed. PerformClick and Close both dereference the
 * owner, so they need the page to belong to a strip.
 */
namespace JetBrains.MelbeTra.CommonControls
{
  using System;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Windows.Forms;
  using JetBrains.UI.RichText;
  using JetBrains.MelbeTra.UI.Fonts;

  [DesignTimeVisible(false), ToolboxItem(false)]
  public class TabStripPage : PresentableItem
  {
    // fields
    protected TabStrip myTabStrip;
    private Control myContentControl;
    private object myTag;

    /// <summary>
    /// Shared by every constructor that takes a plain string title, so those captions get the
    /// dialog font and the default text style.
    /// </summary>
    private static RichTextParameters ourDefaultTextParameters =
      new RichTextParameters (FontsManager.Instance.DialogFont, TextStyle.DefaultStyle, true);

    // .ctor
    public TabStripPage()
    { }
    public TabStripPage (Control contentControl, RichText richText) : base (richText)
    { this.myContentControl = contentControl; }

    public TabStripPage(Control contentControl, string title) :
      base (new RichText (title, ourDefaultTextParameters))
    { this.myContentControl = contentControl; }

    public TabStripPage (RichText richText) : base (richText)
    { }

    public TabStripPage(string title) :
      base (new RichText (title, ourDefaultTextParameters))
    { }

    public TabStripPage (Control contentControl, RichText richText, IList<PresentableItemImage> images) :
      base (richText, images)
    { this.myContentControl = contentControl; }

    public TabStripPage (Control contentControl, string title, IList<PresentableItemImage> images) :
      base (new RichText (title, ourDefaultTextParameters), images)
    { this.myContentControl = contentControl; }

    public TabStripPage (RichText richText, IList<PresentableItemImage> images) :
      base (richText, images)
    { }

    public TabStripPage (string title, IList<PresentableItemImage> images) :
      base (new RichText (title, ourDefaultTextParameters), images)
    { }

    /// <summary>
    /// Unlike the other constructors that take a content control, this one passes no text to the
    /// base, so the base's parameterless constructor supplies the caption.
    /// </summary>
    public TabStripPage (Control contentControl)
    {
      myContentControl = contentControl;
    }

    /// <summary>
    /// TabStripPageCollection passes its strip when the page is inserted or set, and null when the
    /// page is removed, replaced or cleared.
    /// </summary>
    internal void SetOwner (TabStrip tabStrip)
    {
      myTabStrip = tabStrip;
    }

    /// <summary>
    /// Notifies the owning strip, if any, that the page has changed.
    /// </summary>
    protected override void UpdateItem ()
    {
      base.UpdateItem();
      if (myTabStrip != null)
        myTabStrip.NotifyNodeChanged();
    }

    // props
    public TabStrip TabStrip { get { return myTabStrip; } }

    public Control ContentControl
    {
      get { return myContentControl; }
      set
      {
        // Assigning the control the page already has returns early, so the strip is not told about
        // a change that did not happen.
        if (myContentControl == value) return;
        myContentControl = value;
        if (myTabStrip != null)
          myTabStrip.ContentControlChanged (this);
      }
    }

    public bool Active
    {
      get { return myTabStrip != null && myTabStrip.ActivePage == this; }
    }

    public object Tag
    {
      get { return myTag; }
      set { myTag = value; }
    }

    // events
    public event CancelEventHandler Activating;
    public event EventHandler Activated;
    public event CancelEventHandler Closing;
    public event EventHandler Closed;

    // methods
    public void PerformClick ()
    {
      CancelEventArgs e1 = new CancelEventArgs();
      if (Activating != null)
        Activating (this, e1);
      // If any Activating handler sets Cancel, the active page stays as it was and Activated is
      // not raised.
      if (e1.Cancel) return;
      myTabStrip.ActivePage = this;
      if (Activated != null)
        Activated (this, EventArgs.Empty);
    }

    /// <summary>
    /// Only asks the Closing handlers; it does not remove the page or raise Closed. Returns false
    /// if a handler set Cancel, and true when there are no handlers.
    /// </summary>
    public bool CanClose ()
    {
      CancelEventArgs e1 = new CancelEventArgs();
      if (Closing != null)
        Closing (this, e1);
      if (e1.Cancel)
        return false;
      else
        return true;
    }

    public void Close ()
    {
      // Closed is raised only after the page has been taken out of the strip's Pages.
      myTabStrip.Pages.Remove (this);
      if (this.Closed != null)
        Closed (this, EventArgs.Empty);
    }
  }
}
