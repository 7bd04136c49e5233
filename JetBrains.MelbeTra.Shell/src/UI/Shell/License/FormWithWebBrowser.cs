using System.Windows.Forms;

namespace JetBrains.UI.Shell.License
{
  /// <summary>
  /// A dialog whose message is HTML shown in a browser filling the form above its buttons. Clicking
  /// a link in the message goes to OnBrowserNavigating instead of leaving the page.
  /// </summary>
  public class FormWithWebBrowser : Form
  {
    private const string BLANK_PAGE = "about:blank";
    private readonly WebBrowser myBrowser = new WebBrowser();

    public FormWithWebBrowser()
    {
      myBrowser.Dock = DockStyle.Top;
      myBrowser.Height = 270;
      myBrowser.AllowWebBrowserDrop = false;
      myBrowser.IsWebBrowserContextMenuEnabled = false;
      myBrowser.Navigating += delegate(object sender, WebBrowserNavigatingEventArgs e)
                                {
                                  string url = e.Url.ToString();
                                  if (url == BLANK_PAGE)
                                    return;
                                  e.Cancel = true;
                                  OnBrowserNavigating(url);
                                };
      Controls.Add(myBrowser);
    }

    protected void SetBrowserText(string html)
    {
      myBrowser.DocumentText = html;
    }

    /// <summary>
    /// Called with the link's address when the user clicks a link of the message.
    /// </summary>
    protected virtual void OnBrowserNavigating(string cref)
    {
    }
  }
}
