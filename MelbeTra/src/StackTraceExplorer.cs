/*
 * Shell component that owns the explorer tool window and its embedded browser. OnShellStartup
 * creates both, so it must run before SetContent or Activate. SetContent also swaps the browser's
 * navigation handler, so only the most recent handler is attached.
 */
using System.Windows.Forms;

using JetBrains.MelbeTra.Shell;
using JetBrains.UI.Components.IEBrowser;
using IEBrowser=JetBrains.UI.Components.IEBrowser.IEBrowser;

namespace MelbeTra
{
	internal class StackTraceExplorer : IShellComponent
	{
		private ToolWindow myToolWindow;
		private IEBrowser myBrowser;

		public void SetContent(string htmlText, IEBrowserBeforeNavigateHandler handler)
		{
			// Detaching the previous handler stops an earlier trace's link array from receiving
			// clicks on the new page.
			if (myHandler != null)
				myBrowser.BeforeNavigate -= myHandler;

			myHandler = handler;
			myBrowser.ShowHTML(htmlText);
			myBrowser.BeforeNavigate += handler;
		}

		public void Activate()
		{
			myToolWindow.Show();
			myToolWindow.Activate();
		}

		public void OnShellStartup()
		{
			myBrowser = new IEBrowser();
			myToolWindow = new ToolWindow(myBrowser, "{6FA1D2E3-8622-4bbf-8D08-3109296B2EEF}", "Stack Trace Explorer");
		}

		public void Init()
		{
		}

		public void Dispose()
		{
			if (myToolWindow != null)
			{
				myToolWindow.Close();
				myToolWindow.Dispose();
			}

			if (myBrowser != null)
				myBrowser.Dispose();
		}

		private IEBrowserBeforeNavigateHandler myHandler = null;
	}
}
