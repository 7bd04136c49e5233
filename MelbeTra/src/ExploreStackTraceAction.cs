/*
 * Reads a stack trace from the clipboard and lets the user edit it in a dialog. It then shows the
 * trace as HTML in the explorer tool window, with each frame that resolves to a solution file
 * turned into a hyperlink. StackTraceParser yields frames with offsets into the edited text, and
 * LineToLinkConverter keeps only the frames it can match to a project file. Each anchor's URL
 * carries its index in the LinkInfo array, and HyperlinkNavigator receives that same array, so the
 * HTML and the navigator must be built from one array.
 */
using System;
using System.Windows.Forms;
using System.Text;

using JetBrains.MelbeTra.Actions;
using JetBrains.MelbeTra.Component;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.UI;
using JetBrains.UI.Components.IEBrowser;
using Psi=JetBrains.MelbeTra.Psi;

namespace MelbeTra
{
	internal class ExploreStackTraceAction : JetBrains.MelbeTra.Actions.Action
	{
		public override string Description {
			get{ return ""; }
		}

		public override bool IsAvailable(IDataContext context)
		{
			ISolution solution = (ISolution) context.GetData("solution");
			// Execute resolves class names against the solution, so the action is offered only
			// when the context supplies one.
			return solution != null;
		}

		public override void Execute(IDataContext context)
		{
			// Opening dialog
			string stackTraceText = FetchTextFromClipboard();
			// Null becomes empty so the dialog always receives a string even when the clipboard
			// holds no text.
			if (stackTraceText == null) stackTraceText = "";

			ExploreStackTraceForm exploreStackTraceForm = new ExploreStackTraceForm(stackTraceText);
			DialogResult dialogResult = exploreStackTraceForm.ShowDialog(UIManager.Instance.GetMainWindow());
			if (dialogResult != DialogResult.OK) return;
			stackTraceText = exploreStackTraceForm.TraceText;

			// Converting to html
			ISolution solution = (ISolution) context.GetData("solution");
			StackTraceParser stackTraceParser = new StackTraceParser(stackTraceText);
			StackLineInfo[] stackLines = stackTraceParser.Execute();
			LineToLinkConverter lineToLinkConverter = new LineToLinkConverter(solution);
			LinkInfo[] link = lineToLinkConverter.Process(stackLines);
			StringBuilder result = new StringBuilder();
			// This ID only makes URLs differ between runs; the navigator ignores it and reads just
			// the index after '#'.
			int randomID = new Random(Environment.TickCount).Next();
			int textOffset = 0;
			// Links must come in ascending, non-overlapping offset order, as the parser emits
			// them; e.g. link 0 spanning 12..30 copies text[0..12), emits the anchor, then resumes
			// at 30.
			for (int i = 0; i < link.Length; ++i)
			{
				LinkInfo link1 = link[i];
				string linkSource = "melbetra://" + randomID + "#" + i;
				string linkStart = "<a href=\""+linkSource+"\">";
				string linkEnd = "</a>";
				result.Append(HtmlEncode(stackTraceText.Substring(textOffset, link1.LinkStartOffset - textOffset)));
				result.Append(linkStart);
				// LinkText starts at the short file name while LinkStartOffset marks the full
				// path, so the anchor replaces the whole path with the shorter text.
				result.Append(HtmlEncode(link1.LinkText));
				result.Append(linkEnd);
				textOffset = link1.LinkEndOffset;
			}
			result.Append(HtmlEncode(stackTraceText.Substring(textOffset)));
			result.Insert(0, "<html><body>");
			result.Append("</body></html>");
			stackTraceText = result.ToString();
			// Line breaks become <br> only after encoding, so the tags are not escaped.
			stackTraceText = StackTraceParser.ReplaceLineSeparators(stackTraceText, "<br>");

			// Set result to window
			StackTraceExplorer stackTraceExplorer = (StackTraceExplorer) ((IComponentContainer) Shell.Instance).GetComponent(typeof(StackTraceExplorer));
			HyperlinkNavigator hyperlinkNavigator = new HyperlinkNavigator(link);
			stackTraceExplorer.SetContent(stackTraceText, new IEBrowserBeforeNavigateHandler(hyperlinkNavigator.NavigateByLink));
			stackTraceExplorer.Activate();
		}

		private static string HtmlEncode(string text)
		{
			StringBuilder sb = new StringBuilder(text.Length);
			foreach (char ch in text)
			{
				switch (ch)
				{
					case '&': sb.Append("&amp;"); break;
					case '<': sb.Append("&lt;"); break;
					case '>': sb.Append("&gt;"); break;
					case '"': sb.Append("&quot;"); break;
					case '\'': sb.Append("&#39;"); break;
					default: sb.Append(ch); break;
				}
			}
			return sb.ToString();
		}

		private string FetchTextFromClipboard()
		{
			IDataObject dataObjs = Clipboard.GetDataObject();
			if (dataObjs == null) return null;
			return dataObjs.GetData( DataFormats.StringFormat ) as string;
		}
	}
}
