// Stand-in for the document Internet Explorer's browser control holds (mshtml's HTMLDocument): what a host
// writes with open/write/close becomes the page the stand-in browser shows; its body's style colours the page,
// its window scrolls it, its selection is the text selected in it, and the UI handler a host sets tells whether
// the page has scroll bars. Only the members the common controls' browser calls.
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using mshtml;
using MsHtmlInterop;

namespace AxSHDocVw
{
	internal class HTMLDocument : IHTMLDocument2, ICustomDoc, Microsoft.VisualStudio.OLE.Interop.IOleInPlaceObject,
		IHTMLElement, IHTMLElement2, IHTMLStyle, IHTMLWindow2, IHTMLSelectionObject, IHTMLTxtRange
	{
		private const uint DOCHOSTUIFLAG_SCROLL_NO = 8;

		private readonly AxWebBrowser myBrowser;
		private StringBuilder myWritten;
		private object myBackgroundColor;

		public HTMLDocument(AxWebBrowser browser)
		{
			myBrowser = browser;
		}

		private TextBox TextBox
		{
			get { return myBrowser.TextBox; }
		}

		#region IHTMLDocument2

		public IHTMLElement body
		{
			get { return this; }
		}

		public IHTMLWindow2 parentWindow
		{
			get { return this; }
		}

		public IHTMLSelectionObject selection
		{
			get { return this; }
		}

		/// <summary>Starts a new page; what is written until close replaces the one shown.</summary>
		public object open(string url, object name, object features, object replace)
		{
			myWritten = new StringBuilder();
			return this;
		}

		public void write(params object[] psarray)
		{
			foreach (object text in psarray)
				myWritten.Append(text);
		}

		public void close()
		{
			myBrowser.ShowHtml(myWritten.ToString());
			myWritten = null;
		}

		#endregion

		/// <summary>The handler's host flags decide whether the page scrolls.</summary>
		public void SetUIHandler(IDocHostUIHandler pUIHandler)
		{
			_DOCHOSTUIINFO info = new _DOCHOSTUIINFO();
			pUIHandler.GetHostInfo(ref info);
			TextBox.ScrollBars = (info.dwFlags & DOCHOSTUIFLAG_SCROLL_NO) != 0 ? ScrollBars.None : ScrollBars.Vertical;
		}

		#region IOleInPlaceObject

		public void GetWindow(out IntPtr phwnd)
		{
			phwnd = myBrowser.Handle;
		}

		public void ContextSensitiveHelp(int fEnterMode)
		{
		}

		public void InPlaceDeactivate()
		{
		}

		/// <summary>The page gives up the keyboard focus, if it has it.</summary>
		public void UIDeactivate()
		{
			if (TextBox.Focused)
				myBrowser.Parent.Focus();
		}

		public void SetObjectRects(Microsoft.VisualStudio.OLE.Interop.RECT[] lprcPosRect, Microsoft.VisualStudio.OLE.Interop.RECT[] lprcClipRect)
		{
		}

		public void ReactivateAndUndo()
		{
		}

		#endregion

		#region The body, its style

		public IHTMLStyle style
		{
			get { return this; }
		}

		/// <summary>The size the page's text takes.</summary>
		public int scrollWidth
		{
			get { return TextRenderer.MeasureText(TextBox.Text, TextBox.Font).Width; }
		}

		public int scrollHeight
		{
			get { return TextRenderer.MeasureText(TextBox.Text, TextBox.Font).Height; }
		}

		/// <summary>An HTML colour, #RRGGBB, as the page's background.</summary>
		public object backgroundColor
		{
			get { return myBackgroundColor; }
			set
			{
				myBackgroundColor = value;
				TextBox.BackColor = ColorTranslator.FromHtml((string) value);
			}
		}

		#endregion

		/// <summary>Scrolls to the line at y (the page is one column of text).</summary>
		public void scrollTo(int x, int y)
		{
			int line = Math.Max(0, y / Math.Max(1, TextBox.Font.Height));
			int index = TextBox.GetFirstCharIndexFromLine(Math.Min(line, TextBox.Lines.Length - 1));
			if (index < 0)
				return;
			TextBox.SelectionStart = index;
			TextBox.ScrollToCaret();
		}

		public object createRange()
		{
			return this;
		}

		/// <summary>The text selected in the page.</summary>
		public string text
		{
			get { return TextBox.SelectedText; }
			set { TextBox.SelectedText = value; }
		}
	}
}
