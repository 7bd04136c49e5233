using System;
using DevExpress.Utils.About;
using NUnit.Framework;

namespace JetBrains.dotTrace.Controls.Tests
{
  /// <summary>
  /// The tree list's trial dialog shows once per process; it is closed as a user would, with its OK button.
  /// </summary>
  [SetUpFixture]
  public class TrialDialog
  {
    [OneTimeSetUp]
    public void CloseTrialDialogWhenShown()
    {
      AboutProductsEx.DialogShown += delegate(object sender, EventArgs e) { ((AboutProductsEx) sender).OkButton.PerformClick(); };
    }
  }
}
