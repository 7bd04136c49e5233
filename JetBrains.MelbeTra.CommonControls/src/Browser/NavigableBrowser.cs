/*
 * Hosts a WebBrowser ActiveX control inside a WinForms user control and shows HTML strings written
 * straight into its document, not pages loaded from URLs. The constructor navigates to
 * about:blank. When that document completes, the handler stores it, attaches a DocHostUIHandler
 * that shapes the context menu, host flags and key handling, and then writes any HTML that arrived
 * early. Navigations with a URL are cancelled and reported through LocalNavigation, so links act
 * as commands for the host. myDocument and myCurrentHTML are the shared state: the first decides
 * whether writing is possible, and the second buffers early content and lets repeated identical
 * writes be skipped.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using AxSHDocVw;
using JetBrains.UI.Interop;
using MsHtmlInterop;

namespace JetBrains.MelbeTra.CommonControls.Browser
{
  public class NavigableBrowser : UserControl
  {
    /// <summary>
    /// Raised with the requested URL, minus one trailing slash; the navigation itself is cancelled.
    /// </summary>
    public event LocalNavigationHandler LocalNavigation;
    private readonly AxWebBrowser myBrowser;
    /// <summary>
    /// Volatile because WaitTillLoaded polls it in a loop while the DocumentComplete handler
    /// assigns it.
    /// </summary>
    private volatile mshtml.IHTMLDocument2 myDocument;
    private readonly DocHostUIHandler myUIHandler;
    private readonly bool myShowScrollbars;
    private readonly bool myAllowKeysProcessing;
    private readonly bool myIsDialogLike;
    /// <summary>
    /// Either HTML waiting for the document to exist, or the HTML last written, which
    /// SetHTMLContent compares against to skip identical writes.
    /// </summary>
    private string myCurrentHTML;

    public NavigableBrowser(bool showScrollbars, bool allowKeysProcessing, bool isDialogLike)
    {
      myIsDialogLike = isDialogLike;
      myShowScrollbars = showScrollbars;
      myAllowKeysProcessing = allowKeysProcessing;

      myBrowser = new AxWebBrowser();
      ((ISupportInitialize) (myBrowser)).BeginInit();
      Controls.Add(myBrowser);
      myBrowser.Dock = DockStyle.Fill;
      ((ISupportInitialize) (myBrowser)).EndInit();
      myBrowser.TabStop = false;
      myBrowser.Enabled = true;

      myUIHandler = new DocHostUIHandler(this, showScrollbars, allowKeysProcessing, isDialogLike);

      // Every completed document gets the handler re-attached and its content rewritten.
      myBrowser.DocumentComplete += (sender, e) =>
                                      {
                                        myDocument = (mshtml.IHTMLDocument2)myBrowser.Document;
                                        ((ICustomDoc)myDocument).SetUIHandler(myUIHandler);
                                        if (myCurrentHTML == null)
                                          SetHTMLContent("", false);
                                        else {
                                          string html = myCurrentHTML;
                                          // Cleared first because SetHTMLContent returns early
                                          // when the text equals myCurrentHTML, which would leave
                                          // the buffered HTML unwritten.
                                          myCurrentHTML = null;
                                          SetHTMLContent(html, false);
                                        }
                                      };

      object flags = null;
      object targetFrame = null;
      object postData = null;
      object headers = null;
      // Loads an empty page that gives a document to write into; calls to SetHTMLContent before it
      // completes are buffered.
      myBrowser.Navigate("about:blank", ref flags, ref targetFrame, ref postData, ref headers);

      myBrowser.BeforeNavigate2 += OnBeforeNavigate;
      SetStyle(ControlStyles.Selectable, true);
    }

    /// <summary>
    /// Needs a loaded document. For example, with scrollWidth 400, scrollbars shown and a 17-pixel
    /// vertical bar, the width is 417; if the control is narrower than 417, the horizontal bar
    /// height is added as well.
    /// </summary>
    public Size ContentsSize
    {
      get
      {
        mshtml.IHTMLElement2 body = (mshtml.IHTMLElement2)myDocument.body;
        int width = body.scrollWidth;
        int height = body.scrollHeight;
        width = body.scrollWidth;
        height = body.scrollHeight;
        if (myShowScrollbars)
        {
          width += SystemInformation.VerticalScrollBarWidth;
          if (Size.Width < width)
            height += SystemInformation.HorizontalScrollBarHeight;
        }
        return new Size(width, height);
      }
    }

    /// <summary>
    /// Pumps messages so DocumentComplete can run on this same thread; the call blocks until the
    /// document has been set.
    /// </summary>
    public void WaitTillLoaded()
    {
      while (myDocument == null) 
        Application.DoEvents();
    }

    private System.ComponentModel.Container components = new System.ComponentModel.Container();
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        if (components != null)
        {
          components.Dispose();
        }
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Null throws. Text equal to the last write returns at once. Before the document exists, only
    /// the latest text is kept. If the browser is still busy after Stop, the call returns without
    /// recording the text, so a later call with the same text still writes it.
    /// </summary>
    public void SetHTMLContent(string html, bool scrollToBottom)
    {
      if (html == null) throw new ArgumentNullException("html");
      if (myCurrentHTML != null && string.Equals(html, myCurrentHTML))
        return;
      if (myDocument == null)
      {
        myCurrentHTML = html;
        return;
      }
      myBrowser.Stop();
      if (myBrowser.Busy)
        return;
      if (!myIsDialogLike)
        ((Microsoft.VisualStudio.OLE.Interop.IOleInPlaceObject)myDocument).UIDeactivate();
      // open, write and close replace the whole document in one pass.
      myDocument.open("", null, null, null);
      myDocument.write(html);
      myDocument.close();

      if (scrollToBottom)
      {
        var win = myDocument.parentWindow;
        // Scrolling to the full content height puts the view at the bottom.
        win.scrollTo(0, ContentsSize.Height);
      }
      // The rewritten document has a new body, so the background color must be applied again.
      UpdateBackColor();
      myCurrentHTML = html;
    }

    private void OnBeforeNavigate(object sender, DWebBrowserEvents2_BeforeNavigate2Event e)
    {
      string url = (string) e.uRL;
      if (url != null)
      {
        // For example, "cmd:open/" is reported as "cmd:open".
        if (url.EndsWith("/"))
          url = url.Substring(0, url.Length - 1);
        if (LocalNavigation != null)
          LocalNavigation(url);
        // Every navigation with a URL is cancelled, so the browser never leaves the written
        // content.
        e.cancel = true;
      }
    }

    protected override void WndProc(ref Message m)
    {
      base.WndProc(ref m);
      // Escape keys, including those reposted by TranslateAccelerator, are passed on to the parent
      // window when key processing is allowed.
      if (m.Msg == (int)Win32Consts.WM_KEYDOWN && (int)m.WParam == (int)Keys.Escape && myAllowKeysProcessing &&Parent != null)
      {
        Win32Declarations.PostMessage(Parent.Handle, (uint) m.Msg, m.WParam, m.LParam);
      }
    }

    protected override void OnBackColorChanged(EventArgs e)
    {
      UpdateBackColor();
      base.OnBackColorChanged(e);
    }

    private void UpdateBackColor()
    {
      // When these conditions fail the color is not applied here; it is applied after the next
      // successful SetHTMLContent.
      if (!myBrowser.Busy && myBrowser.ReadyState == SHDocVw.tagREADYSTATE.READYSTATE_COMPLETE && myDocument != null)
      {
        Color backColor = BackColor;
        mshtml.IHTMLElement body = myDocument.body;
        if (body != null)
          body.style.backgroundColor = "#" + backColor.R.ToString("X2") + backColor.G.ToString("X2") +
                                       backColor.B.ToString("X2");
      }
    }

    #region DocHostUIHandler

    /// <summary>
    /// Callbacks from MSHTML. A thrown COMException's error code becomes the result the browser
    /// receives, so throwing with Ok or Error is how these methods pick their return value.
    /// </summary>
    private class DocHostUIHandler : IDocHostUIHandler
    {
      private const int Ok = 0;
      private const int Error = 1;
      private readonly NavigableBrowser myBrowser;
      private readonly bool myAllowKeysProcessing;
      private readonly bool myIsDialogLike;
      private readonly bool myShowScrollBars = true;

      public DocHostUIHandler(NavigableBrowser browser, bool showScrollBars, bool allowKeysProcessing, bool isDialogLike)
      {
        myBrowser = browser;
        myShowScrollBars = showScrollBars;
        myAllowKeysProcessing = allowKeysProcessing;
        myIsDialogLike = isDialogLike;
      }

      #region IDocHostUIHandler Members

      public void ShowContextMenu(uint dwID, ref tagPOINT ppt, object pcmdtReserved, object pdispReserved)
      {
        // Dialog-like browsers get no menu. Otherwise, any nonzero menu id gets a single Copy item
        // shown at the mouse position.
        if (myIsDialogLike)
          return;
        if (dwID != 0)
        {
          ContextMenu menu = new ContextMenu(new[] {new MenuItem("Copy", OnCopyClick)});
          menu.Show(myBrowser, myBrowser.PointToClient(MousePosition));
        }
      }

      private void OnCopyClick(object sender, EventArgs e)
      {
        mshtml.IHTMLSelectionObject selection = myBrowser.myDocument.selection;
        // Copies only the selection's plain text; an empty or non-text range copies nothing.
        mshtml.IHTMLTxtRange range = selection.createRange() as mshtml.IHTMLTxtRange;
        if (range == null || range.text == null)
          return;

        Clipboard.SetDataObject(range.text);
      }

      public void GetHostInfo(ref _DOCHOSTUIINFO pInfo)
      {
        // The bits are OR-ed into the flags the browser passed in; dialog-like mode and hidden
        // scrollbars each add one more bit.
        pInfo.dwFlags |= 512 | 16 | 4;
        if (myIsDialogLike) 
          pInfo.dwFlags |= 1;
        if (!myShowScrollBars)
          pInfo.dwFlags |= 8;
        pInfo.dwDoubleClick |= 2;
      }

      public void ShowUI(uint dwID, IOleInPlaceActiveObject pActiveObject, IOleCommandTarget pCommandTarget,
                         IOleInPlaceFrame pFrame, IOleInPlaceUIWindow pDoc)
      {
      }

      public void HideUI()
      {
      }

      public void UpdateUI()
      {
        throw new COMException("", Ok);
      }

      public void ResizeBorder(ref tagRECT prcBorder, IOleInPlaceUIWindow pUIWindow, int fRameWindow)
      {
      }

      public void TranslateAccelerator(ref tagMSG lpmsg, ref Guid pguidCmdGroup, uint nCmdID)
      {
        if (lpmsg.message == (uint) Win32Consts.WM_KEYDOWN)
        {
          if (myAllowKeysProcessing)
          {
            if (lpmsg.wParam == (uint) Keys.Escape)
            {
              // Posting to the control's own window sends Escape through WndProc, which forwards
              // it to the parent.
              Win32Declarations.PostMessage(myBrowser.Handle, lpmsg.message, new IntPtr(lpmsg.wParam), new IntPtr((int) lpmsg.lParam));
            }
            // With key processing on, every keydown returns Error, Escape included. Without it,
            // keydowns return Ok, and all other messages return Error.
            throw new COMException("", Error);
          }
          else
          {
            throw new COMException("", Ok);
          }
        }
        else
        {
          throw new COMException("", Error);
        }
      }

      public void GetOptionKeyPath(out string pchKey, uint dw)
      {
        pchKey = string.Empty;
      }

      public void GetDropTarget(MsHtmlInterop.IDropTarget pDropTarget, out MsHtmlInterop.IDropTarget ppDropTarget)
      {
        ppDropTarget = pDropTarget;
      }

      public void GetExternal(out object ppDispatch)
      {
        ppDispatch = null;
      }

      public void TranslateUrl(uint dwTranslate, ref ushort pchURLIn, IntPtr ppchURLOut)
      {
        // Writes a zero to the output pointer and reports Error, leaving the URL untranslated.
        Marshal.WriteInt32(ppchURLOut, 0);
        throw new COMException("", Error);
      }

      public void FilterDataObject(MsHtmlInterop.IDataObject pDO, out MsHtmlInterop.IDataObject ppDORet)
      {
        // Returns the browser's own data object unchanged.
        ppDORet = pDO;
      }

      #endregion

      public void EnableModeless(int fEnable)
      {
        throw new COMException("", Error);
      }

      public void OnDocWindowActivate(int fActivate)
      {
      }

      public void OnFrameWindowActivate(int fActivate)
      {
      }
    }

    #endregion
  }
}
