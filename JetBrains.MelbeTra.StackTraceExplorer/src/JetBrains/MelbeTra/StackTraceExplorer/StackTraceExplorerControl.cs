using System.Drawing;
using System.Windows.Forms;
using JetBrains.MelbeTra.ProjectModel;
using MelbeTra;

namespace JetBrains.MelbeTra.StackTraceExplorer {
  /// <summary>
  /// What the tool window shows: the stack trace pasted into it (Ctrl+V or Shift+Insert), each frame
  /// whose file and class are in the solution a link; a click on one raises LinkClicked.
  /// </summary>
  public class StackTraceExplorerControl : UserControl {
    private readonly ISolution mySolution;
    private readonly LinkLabel myLabel = new LinkLabel();

    public event LinkClickedEventHandler LinkClicked;

    public StackTraceExplorerControl(ISolution solution) {
      mySolution = solution;
      AutoScroll = true;
      BackColor = SystemColors.Window;
      myLabel.AutoSize = true;
      myLabel.LinkClicked += new LinkLabelLinkClickedEventHandler(OnLabelLinkClicked);
      myLabel.KeyDown += new KeyEventHandler(OnTraceKeyDown);
      KeyDown += new KeyEventHandler(OnTraceKeyDown);
      Controls.Add(myLabel);
    }

    /// <summary>
    /// The trace as it is written; a link covers a frame's "path:line N [column M]".
    /// </summary>
    public void ShowTrace(string text) {
      StackLineInfo[] lines = new StackTraceParser(text).Execute();
      LinkInfo[] links = new LineToLinkConverter(mySolution).Process(lines);
      myLabel.Links.Clear();
      myLabel.Text = text;
      foreach (LinkInfo link in links)
        myLabel.Links.Add(link.LinkStartOffset, link.LinkEndOffset - link.LinkStartOffset, link);
    }

    private void OnTraceKeyDown(object sender, KeyEventArgs e) {
      if (e.KeyData != (Keys.Control | Keys.V) && e.KeyData != (Keys.Shift | Keys.Insert))
        return;
      string text = Clipboard.GetText();
      if (text.Length > 0)
        ShowTrace(text);
      e.Handled = true;
    }

    private void OnLabelLinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {
      e.Link.Visited = true;
      if (LinkClicked != null)
        LinkClicked(this, new LinkClickedEventArgs((LinkInfo) e.Link.LinkData));
    }
  }
}
