/*
 * Builds a fixed-size dialog that reports a submitted bug report's outcome: a thanks line, a
 * sentence made of two labels around a clickable thread number, and an OK button. The wording
 * comes from RequestFixedBuildNumber, which reads the state and fixedInBuild attributes of the
 * result's request XML. The layout is computed once in the constructor from the sizes of the
 * auto-sized controls.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using System.Web;
using JetBrains.ExceptionReport;
using System.Xml;

namespace JetBrains.UI.ExceptionReport
{
  public class SubmissionResultForm : Form
  {
    /// <summary>
    /// Composite format string; {0} receives the thread id when the link is clicked.
    /// </summary>
    private readonly string myLinkFormatString;

    private Label CreateLabel(string text)
    {
      Label label = new Label();
      label.Dock = DockStyle.None;
      label.AutoSize = true;
      label.Text = text;
      Controls.Add(label);
      return label;
    }

    public SubmissionResultForm(SubmissionResult result, string linkFormatString)
    {
      myLinkFormatString = linkFormatString;
      Text = "Submission Result";
      
      FormBorderStyle = FormBorderStyle.FixedDialog;
      MaximizeBox = false;
      MinimizeBox = false;
      StartPosition = FormStartPosition.CenterScreen;
      ShowInTaskbar = false;
      Icon = null;

      Label thanksLabel = CreateLabel("Thank you for your bug report!");
      Label label1 = CreateLabel("");
      Label label2 = CreateLabel("");

      // -1 means not fixed, 0 means fixed with an unknown build, and a positive value is the build
      // number.
      int fixedBuildNumber = RequestFixedBuildNumber(result);
      if (fixedBuildNumber >= 0)
      {
        label1.Text = "This request (";
        label2.Text = ") has already been FIXED";
        // Example: a fixedInBuild of 1234 gives ") has already been FIXED in build 1234"; 0 omits
        // the build phrase.
        if (fixedBuildNumber != 0)
          label2.Text = label2.Text + " in build " + fixedBuildNumber;
      }
      else
      {
        string operation = result.IsUpdated ? "updated" : "created";
        label1.Text = "Request";
        label2.Text = "has been " + operation;
      }

      LinkLabel threadLink = new LinkLabel();
      threadLink.AutoSize = true;
      threadLink.Text = "#" + result.ThreadId;
      threadLink.TabStop = false;
      // The thread id is formatted into the link format string at click time and passed to
      // Process.Start.
      threadLink.Click += (sender, args) => Process.Start(
        string.Format(myLinkFormatString, result.ThreadId));
      Controls.Add(threadLink);

      Button okButton = new Button();
      okButton.Text = "OK";
      Controls.Add(okButton);
      AcceptButton = okButton;
      CancelButton = okButton;

      const int margin = 8;
      // The content width is the wider of the thanks line and the three-part sentence row.
      int maxLabelWidth = Math.Max(thanksLabel.Width,
        label1.Width + threadLink.Width + label2.Width);

      // Three margins sit above the thanks line, above the button and below it. The sentence row
      // follows the thanks line with no gap, and the row's height is taken from the link.
      ClientSize = new Size(
        2 * margin + maxLabelWidth,
        3 * margin + thanksLabel.Height + threadLink.Height + okButton.Height);

      thanksLabel.Location = new Point(margin, margin);
      label1.Location = new Point        (margin, margin + thanksLabel.Height    );
      threadLink.Location = new Point    (label1.Right,     label1.Top           );
      label2.Location = new Point        (threadLink.Right, label1.Top           );
      okButton.Location = new Point      ((maxLabelWidth - okButton.Width) / 2,
        threadLink.Bottom + margin);
    }

    /// <summary>
    /// Retrieves YouTrack request state and checks if request is marked as Fixed.
    /// Returns fixedInBuild attribute of request.
    /// If request is not Fixed returns -1.
    /// If any error occures returns 0.
    /// </summary>
    private static int RequestFixedBuildNumber(SubmissionResult submissionResult)
    {
      XmlDocument xmlDocument = submissionResult.RequestDescription;
      // A result with no request description is treated as not fixed.
      if (xmlDocument == null)
        return -1;
      XmlElement requestElement = xmlDocument.DocumentElement;
      if (requestElement != null)
      {
        if ("Fixed" == requestElement.GetAttribute("state"))
        {
          string value = requestElement.GetAttribute("fixedInBuild");
          if (value != null)
          {
            try
            {
              // An absent or unparsable fixedInBuild ends in the catch and gives 0.
              return int.Parse(value);
            }
            catch (Exception)
            {
              return 0;
            }
          }
        }
      }
      return -1;
    }

  }
}
