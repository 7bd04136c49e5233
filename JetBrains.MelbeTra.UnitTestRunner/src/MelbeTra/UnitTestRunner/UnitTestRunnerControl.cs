using System.Collections.Generic;
using System.Windows.Forms;

namespace JetBrains.MelbeTra.UnitTestRunner
{
  /// <summary>
  /// What the tool window shows of the last run: a row for each test (its full name, its result, the failure's
  /// message) and, below them, the projects that are not built and the totals.
  /// </summary>
  public class UnitTestRunnerControl : Panel
  {
    private readonly ListView myList = new ListView();
    private readonly Label mySummary = new Label();

    public UnitTestRunnerControl()
    {
      myList.View = View.Details;
      myList.FullRowSelect = true;
      myList.Dock = DockStyle.Fill;
      myList.Columns.Add("Test", 280, HorizontalAlignment.Left);
      myList.Columns.Add("Result", 70, HorizontalAlignment.Left);
      myList.Columns.Add("Message", 400, HorizontalAlignment.Left);
      mySummary.Dock = DockStyle.Bottom;
      mySummary.Height = 36;
      Controls.Add(myList);
      Controls.Add(mySummary);
    }

    /// <summary>
    /// Each test is its name, its result and its message.
    /// </summary>
    public void ShowRun(IList<string[]> tests, string summary)
    {
      myList.Items.Clear();
      foreach (string[] test in tests)
        myList.Items.Add(new ListViewItem(test));
      mySummary.Text = summary;
    }
  }
}
