using System;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace JetBrains.UI.Components.IEBrowser
{
  public class IEBrowserBeforeNavigateEventArgs : EventArgs
  {
    private string myUrl;
    private bool myCanceled;

    public IEBrowserBeforeNavigateEventArgs(string url)
    {
      myUrl = url;
    }

    public string Url
    {
      get { return myUrl; }
    }

    public bool Canceled
    {
      get { return myCanceled; }
      set { myCanceled = value; }
    }
  }

  public delegate void IEBrowserBeforeNavigateHandler(IEBrowser browser, IEBrowserBeforeNavigateEventArgs args);

  /// <summary>
  /// Shows a page of HTML text with links. Following a link first raises BeforeNavigate, whose
  /// handler may cancel it; the page handles the link itself. The text, line breaks and links of
  /// the page are shown (through a link label, so the control runs wherever WinForms does).
  /// </summary>
  public class IEBrowser : UserControl
  {
    private static readonly Regex ourTag = new Regex("<(?<close>/?)(?<name>\\w+)(?<attributes>[^>]*)>", RegexOptions.IgnoreCase);
    private static readonly Regex ourHref = new Regex("href\\s*=\\s*\"(?<url>[^\"]*)\"", RegexOptions.IgnoreCase);

    private LinkLabel myLabel = new LinkLabel();

    public event IEBrowserBeforeNavigateHandler BeforeNavigate;

    public IEBrowser()
    {
      AutoScroll = true;
      BackColor = System.Drawing.SystemColors.Window;
      myLabel.AutoSize = true;
      myLabel.LinkClicked += new LinkLabelLinkClickedEventHandler(OnLinkClicked);
      Controls.Add(myLabel);
    }

    /// <summary>
    /// The page's text without its tags; br and p end lines, a's href makes its text a link.
    /// </summary>
    public void ShowHTML(string html)
    {
      StringBuilder text = new StringBuilder();
      myLabel.Links.Clear();
      int linkStart = -1;
      string linkUrl = null;
      System.Collections.ArrayList links = new System.Collections.ArrayList();
      int position = 0;
      foreach (Match tag in ourTag.Matches(html))
      {
        text.Append(Decode(html.Substring(position, tag.Index - position)));
        position = tag.Index + tag.Length;
        string name = tag.Groups["name"].Value.ToLower();
        bool close = tag.Groups["close"].Value.Length > 0;
        if (name == "br" || (name == "p" && !close))
          text.Append(Environment.NewLine);
        else if (name == "a" && !close)
        {
          Match href = ourHref.Match(tag.Groups["attributes"].Value);
          linkStart = text.Length;
          linkUrl = href.Success ? href.Groups["url"].Value : null;
        }
        else if (name == "a" && close && linkStart >= 0)
        {
          if (linkUrl != null && text.Length > linkStart)
            links.Add(new object[] {linkStart, text.Length - linkStart, linkUrl});
          linkStart = -1;
        }
      }
      text.Append(Decode(html.Substring(position)));
      myLabel.Text = text.ToString();
      foreach (object[] link in links)
        myLabel.Links.Add((int) link[0], (int) link[1], link[2]);
    }

    private static string Decode(string text)
    {
      return text.Replace("\r", "").Replace("\n", "").Replace("&lt;", "<").Replace("&gt;", ">").Replace("&quot;", "\"").Replace("&nbsp;", " ").Replace("&amp;", "&");
    }

    /// <summary>
    /// The handlers see the link's URL first; a link that none of them cancels is only marked
    /// visited, as this page opens no other pages.
    /// </summary>
    public bool Navigate(string url)
    {
      IEBrowserBeforeNavigateEventArgs args = new IEBrowserBeforeNavigateEventArgs(url);
      if (BeforeNavigate != null)
        BeforeNavigate(this, args);
      return !args.Canceled;
    }

    private void OnLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
      if (Navigate((string) e.Link.LinkData))
        e.Link.Visited = true;
    }
  }
}
