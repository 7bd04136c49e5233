// Stand-in for AxSHDocVw.AxWebBrowser, the Windows Forms wrapper of the Internet Explorer browser
// ActiveX control (Windows only). This one shows the text of a local page (a file: URL or a path, or
// about:blank), without its tags, in a read-only text box; the page's document (HTMLDocument.cs) is
// what a host writes to, and loading is done when Navigate returns. Only the members the add-in and
// the common controls call.
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace AxSHDocVw
{
	public class AxWebBrowser : UserControl, System.ComponentModel.ISupportInitialize
	{
		private static readonly Regex ourTag = new Regex("<[^>]*>");
		private TextBox myText = new TextBox();
		private AxHost.State myOcxState;
		private ContainerControl myContainingControl;
		private string myLocationURL;
		private HTMLDocument myDocument;

		public AxWebBrowser()
		{
			myText.Multiline = true;
			myText.ReadOnly = true;
			myText.ScrollBars = ScrollBars.Vertical;
			myText.Dock = DockStyle.Fill;
			Controls.Add(myText);
		}

		/// <summary>The control's saved ActiveX state; kept, as this control has none of its own.</summary>
		public AxHost.State OcxState
		{
			get { return myOcxState; }
			set { myOcxState = value; }
		}

		/// <summary>The designer's initialisation brackets; the control needs none.</summary>
		public void BeginInit()
		{
		}

		public void EndInit()
		{
		}

		public ContainerControl ContainingControl
		{
			get { return myContainingControl; }
			set { myContainingControl = value; }
		}

		public string LocationURL
		{
			get { return myLocationURL; }
		}

		public event DWebBrowserEvents2_BeforeNavigate2EventHandler BeforeNavigate2;
		public event DWebBrowserEvents2_DocumentCompleteEventHandler DocumentComplete;

		/// <summary>
		/// Shows the page at the URL, unless a BeforeNavigate2 handler cancels; a page that is not a
		/// local file (or about:blank) throws. The new document is complete on return.
		/// </summary>
		public void Navigate(string URL, ref object flags, ref object targetFrameName, ref object postData, ref object headers)
		{
			if (BeforeNavigate2 != null)
			{
				DWebBrowserEvents2_BeforeNavigate2Event e = new DWebBrowserEvents2_BeforeNavigate2Event(this, URL, flags, targetFrameName, postData, headers, false);
				BeforeNavigate2(this, e);
				if (e.cancel)
					return;
			}
			string html = "";
			if (URL != "about:blank")
				html = File.ReadAllText(URL.StartsWith("file:") ? new Uri(URL).LocalPath : URL);
			myLocationURL = URL;
			myDocument = new HTMLDocument(this);
			ShowHtml(html);
			if (DocumentComplete != null)
				DocumentComplete(this, new DWebBrowserEvents2_DocumentCompleteEvent(this, URL));
		}

		/// <summary>The document of the page shown (mshtml.IHTMLDocument2); null before the first page.</summary>
		public object Document
		{
			get { return myDocument; }
		}

		/// <summary>Loading ends within Navigate, so the browser is never busy afterwards.</summary>
		public bool Busy
		{
			get { return false; }
		}

		public SHDocVw.tagREADYSTATE ReadyState
		{
			get { return myDocument == null ? SHDocVw.tagREADYSTATE.READYSTATE_UNINITIALIZED : SHDocVw.tagREADYSTATE.READYSTATE_COMPLETE; }
		}

		/// <summary>Nothing is left loading when Navigate returns, so there is nothing to stop.</summary>
		public void Stop()
		{
		}

		internal TextBox TextBox
		{
			get { return myText; }
		}

		/// <summary>The text of the page without its tags.</summary>
		internal void ShowHtml(string html)
		{
			html = Regex.Replace(html, "<br\\s*/?>|</p>", Environment.NewLine, RegexOptions.IgnoreCase);
			myText.Text = ourTag.Replace(html, "").Replace("&lt;", "<").Replace("&gt;", ">").Replace("&nbsp;", " ").Replace("&amp;", "&");
		}
	}
}

namespace AxSHDocVw
{
	public delegate void DWebBrowserEvents2_BeforeNavigate2EventHandler(object sender, DWebBrowserEvents2_BeforeNavigate2Event e);
	public delegate void DWebBrowserEvents2_DocumentCompleteEventHandler(object sender, DWebBrowserEvents2_DocumentCompleteEvent e);

	/// <summary>A navigation about to start; setting cancel stops it.</summary>
	public class DWebBrowserEvents2_BeforeNavigate2Event
	{
		public object pDisp;
		public object uRL;
		public object flags;
		public object targetFrameName;
		public object postData;
		public object headers;
		public bool cancel;

		public DWebBrowserEvents2_BeforeNavigate2Event(object pDisp, object uRL, object flags, object targetFrameName, object postData, object headers, bool cancel)
		{
			this.pDisp = pDisp;
			this.uRL = uRL;
			this.flags = flags;
			this.targetFrameName = targetFrameName;
			this.postData = postData;
			this.headers = headers;
			this.cancel = cancel;
		}
	}

	public class DWebBrowserEvents2_DocumentCompleteEvent
	{
		public object pDisp;
		public object uRL;

		public DWebBrowserEvents2_DocumentCompleteEvent(object pDisp, object uRL)
		{
			this.pDisp = pDisp;
			this.uRL = uRL;
		}
	}
}

namespace SHDocVw
{
	public enum tagREADYSTATE
	{
		READYSTATE_UNINITIALIZED = 0,
		READYSTATE_LOADING = 1,
		READYSTATE_LOADED = 2,
		READYSTATE_INTERACTIVE = 3,
		READYSTATE_COMPLETE = 4
	}
}
