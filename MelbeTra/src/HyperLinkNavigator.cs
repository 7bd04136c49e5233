using System;
using System.Windows.Forms;

using JetBrains.MelbeTra;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Actions;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.UI;
using JetBrains.MelbeTra.Editor;
using Psi=JetBrains.MelbeTra.Psi;
using JetBrains.UI.Components.IEBrowser;

namespace MelbeTra
{
	internal class HyperlinkNavigator
	{
		private LinkInfo[] myLinks;

		public HyperlinkNavigator(LinkInfo[] links)
		{
			myLinks = links;
		}

		public void NavigateByLink(IEBrowser browser, IEBrowserBeforeNavigateEventArgs args)
		{
			// Every navigation is cancelled, including non-melbetra URLs, so the browser never
			// leaves the generated page.
			args.Canceled = true;
			string url = args.Url;
			string resolveSchemeWithSlash = "melbetra://";
			if (!url.StartsWith(resolveSchemeWithSlash)) return;

			if (url.EndsWith( @"/" ))
				url = url.Substring( 0, url.Length-1 );

			url = url.Substring(resolveSchemeWithSlash.Length);
			int idSeparator = url.IndexOf('#');
			if (idSeparator < 0) return;
			url = url.Substring(idSeparator+1);
			int linkIndex = int.Parse(url);
			Navigate(myLinks[linkIndex]);
		}

		/// <summary>
		/// Opens the link's file at its line and column.
		/// </summary>
		public static void Navigate(LinkInfo linkInfo)
		{
			IEditor editor = Shell.Instance.EditorManager.OpenEditor( linkInfo.TargetFile.Location );
			if (editor == null) return;

			// The frame's line and column count from 1; the -1 turns them into zero-based document
			// coordinates.
			int offset = editor.Document.GetOffsetByCoords(
				new DocumentCoords(linkInfo.TargetLine-1, linkInfo.TargetColumn-1) );
			editor.CaretModel.MoveToOffset(offset);
			editor.ScrollToCaret(ScrollType.MoveToMiddle);
		}
	}
}
