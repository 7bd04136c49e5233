// Stand-in for AxSHDocVw.AxWebBrowser, the Windows Forms wrapper of the Internet Explorer browser
// ActiveX control (Windows only). This one shows the text of a local page (a file: URL or a path),
// without its tags, in a read-only text box. Only the members the add-in calls.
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

		/// <summary>Shows the page at the URL; a page that is not a local file throws.</summary>
		public void Navigate(string URL, ref object flags, ref object targetFrameName, ref object postData, ref object headers)
		{
			string path = URL.StartsWith("file:") ? new Uri(URL).LocalPath : URL;
			string html = File.ReadAllText(path);
			html = Regex.Replace(html, "<br\\s*/?>|</p>", Environment.NewLine, RegexOptions.IgnoreCase);
			myText.Text = ourTag.Replace(html, "").Replace("&lt;", "<").Replace("&gt;", ">").Replace("&nbsp;", " ").Replace("&amp;", "&");
			myLocationURL = URL;
		}
	}
}
