using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using JetBrains.UI.Interop;
using Microsoft.VisualStudio.OLE.Interop;
using mshtml;
namespace JetBrains.MelbeTra.CommonControls.Browser
{
  public class HTMLViewControl : WebBrowser
  {
    private string myCurrentHTML;
    private LocalNavigationHandler myLocalNavigationHandler;
    private object myLock = new object();

    public HTMLViewControl()
    {
      IsWebBrowserContextMenuEnabled = false;
      DocumentCompleted += OnDocumentCompleted;
      Navigate("about:blank");
    }

    /// <summary>
    /// Size of the document content, plus room for scroll bars when they are enabled; empty while
    /// there is no body.
    /// </summary>
    public Size ContentsSize
    {
      get
      {
        lock (myLock)
        {
          if (Document == null)
            return Size.Empty;
          HtmlElement body = Document.Body;
          if (body == null)
            return Size.Empty;

          int width = body.ScrollRectangle.Width;
          int height = body.ScrollRectangle.Height;
          if (ScrollBarsEnabled)
          {
            width += SystemInformation.VerticalScrollBarWidth;
            // A horizontal scroll bar is only counted when the content, including the vertical
            // bar, is wider than the control.
            if (Size.Width < width)
              height += SystemInformation.HorizontalScrollBarHeight;
          }
          return new Size(width, height);
        }
      }
    }

    /// <summary>
    /// Always reports true and ignores assignments, so the body is never activated and never takes
    /// focus from the parent.
    /// </summary>
    public bool Enabled
    {
      // Because when the control is enabled, the docuement body is activated and
      // focus is switched from the "parent" control.
      get { return true; }
      set {  }
    }

    /// <summary>
    /// Runs once, for the initial blank page, then unsubscribes; it writes whatever HTML was
    /// deferred, or an empty document.
    /// </summary>
    private void OnDocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
    {
      lock (myLock)
      {
        DocumentCompleted -= OnDocumentCompleted;
        if (myCurrentHTML == null)
        {
          SetHTMLContent("", false);
        }
        else
        {
          string html = myCurrentHTML;
          // Cleared first, because SetHTMLContent returns early when the HTML equals the stored
          // value.
          myCurrentHTML = null;
          SetHTMLContent(html, false);
        }
        Document.BackColor = BackColor;
      }
    }

    /// <summary>
    /// Some navigation is happening. If we trigger it ourselves, we're ok.
    /// Otherwise we need to raise an event.
    /// </summary>
    /// <param name="e"></param>
    protected override void OnNavigating(WebBrowserNavigatingEventArgs e)
    {
      var urlString = e.Url.OriginalString;
      if (urlString != null)
      {
        // Check the URL is our blank page. Nice to get rid of trailing slash on URLs (added if we do a SetHtmlContent() while
        // we were showing the download page
        if (urlString.EndsWith("about:blank"))
        {
          base.OnNavigating(e);
          return;
        }

        // Get rid of a trailing slash (added by IE when navigating multiple urls) and check for anchor href
        if (urlString.EndsWith("/"))
          urlString = urlString.Substring(0, urlString.Length - 1);

        // Any other URL goes to LocalNavigation subscribers and is then cancelled, so the control
        // itself never leaves the written content.
        if (myLocalNavigationHandler != null)
          myLocalNavigationHandler(urlString);
      }

      // Always cancel navigation - we're either shelling out to load external URL or just banging HTML
      // into the browser control
      e.Cancel = true;
    }

    /// <summary>
    /// Pumps messages until a Document exists; this blocks the calling UI thread until then.
    /// </summary>
    public void WaitTillLoaded()
    {
      while (Document == null)
        Application.DoEvents(); // ugly
    }

    public void SetHTMLContent(string html, bool scrollToBottom)
    {
      lock (myLock)
      {
        if (html == null)
        {
          throw new ArgumentNullException("html");
        }
        // Writing the same HTML again is skipped, which also keeps the scroll position.
        if (myCurrentHTML != null && string.Equals(html, myCurrentHTML))
        {
          return;
        }
        // Before the first load finishes there is no document to write to; the HTML is kept and
        // written by OnDocumentCompleted.
        if (Document == null)
        {
          // Deferring SetHTMLContent until the document is loaded
          myCurrentHTML = html;
          return;
        }
        Stop();
        ((IOleInPlaceObject) Document.DomDocument).UIDeactivate(); // abort navigation
        IHTMLDocument2 htmlDoc = (IHTMLDocument2) Document.DomDocument;
        // Content is written straight into the document instead of navigating, so OnNavigating is
        // not involved.
        htmlDoc.open("", null, null, null);
        htmlDoc.write(new object[] {html});
        htmlDoc.close();
        if (scrollToBottom)
        {
          if (Document.Body != null)
            Document.Body.ScrollTop = ContentsSize.Height;
        }
        Document.BackColor = BackColor;
        // Stored only after a successful write so duplicate calls can be recognised.
        myCurrentHTML = html;
      }
    }


    public event LocalNavigationHandler LocalNavigation
    {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add { myLocalNavigationHandler += value; }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove { myLocalNavigationHandler -= value; }
    }

    protected override void WndProc(ref Message m)
    {
      base.WndProc(ref m);
      // 0x100 is WM_KEYDOWN and 27 is Escape; the key is forwarded to the parent so its Escape
      // handling still works while the browser has focus.
      if (m.Msg == 0x100 && (int)m.WParam == 27 && Parent != null)
        Win32Declarations.PostMessage(Parent.Handle, (uint)m.Msg, m.WParam, m.LParam);
    }
  }
}
