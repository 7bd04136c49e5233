/*
 * Shows the license dialogs, types in a user name and a key that fails checking, and reads labels
 * and button states back by control name. It also checks LicenseChecker directly and the text the
 * submission result form shows for several results. Find looks controls up across every nesting
 * level, so renaming a control breaks these tests only when they run. The fixture runs in a
 * single-threaded apartment as Windows Forms requires. The LicenseInformationForm test creates a
 * shell and clears the global shell instance afterwards.
 */
using System.Windows.Forms;
using System.Xml;
using JetBrains.ExceptionReport;
using JetBrains.License;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Shell.License;
using JetBrains.MelbeTra.Shell.VS;
using JetBrains.UI.ExceptionReport;
using NUnit.Framework;

namespace JetBrains.MelbeTra.Services.Tests.License
{
  /// <summary>
  /// The license key dialog and checker (no valid key exists here: only refusals can be shown) and
  /// the exception report result form. The forms need a display (Xvfb).
  /// </summary>
  [TestFixture, Apartment(System.Threading.ApartmentState.STA)]
  public class LicenseFormsTest
  {
    // The MelbeTra 3.0 C# edition key of MelbeTraLicenseData.
    private const string PUBLIC_KEY = "2062698303447698628762013575505401016248061446308190177781";

    private static T Find<T>(Control parent, string name) where T : Control
    {
      // Searches all descendants and returns the first match; it throws IndexOutOfRangeException
      // when no control has the name.
      return (T) parent.Controls.Find(name, true)[0];
    }

    [Test]
    public void EnterLicenseFormRefusesWrongKey()
    {
      using (EnterLicenseForm form = new EnterLicenseForm("MelbeTra", "Get an evaluation license", null))
      {
        // Set before Show so the key typed below is checked against this key.
        form.SetPublicKey(PUBLIC_KEY);
        form.Show();
        Button ok = Find<Button>(form, "_okButton");
        Label details = Find<Label>(form, "_detailsLabel");

        Find<TextBox>(form, "_userName").Text = "John Smith";
        // With only the user name filled in, the label still asks for both fields.
        Assert.AreEqual("Please enter or paste user name and corresponding license key", details.Text);

        // 32 base64 characters (the length a key has), and line breaks and spaces are dropped
        Find<TextBox>(form, "_edtLicenseKey").Text = "QUJDREVGR0hJSktM\r\nTU5PUFFSU1RVVldY";
        // The line break is dropped and the two 16-character halves join into the 32-character
        // key.
        Assert.AreEqual("QUJDREVGR0hJSktMTU5PUFFSU1RVVldY", form.LicenseString);
        Assert.AreEqual("The license key is invalid", details.Text);
        // OK stays disabled as long as the key fails checking.
        Assert.IsFalse(ok.Enabled);
      }
    }

    /// <summary>
    /// The add-in's own licence dialog, with the add-in's licence support and public key: a typed
    /// wrong key is refused and OK stays disabled, while evaluation (when offered) may be chosen.
    /// </summary>
    [Test]
    public void LicenseInformationFormRefusesWrongKey()
    {
      VSShell shell = new VSShell();
      try
      {
        LicenseInformation info = new LicenseInformation();
        info.LicenseMode = LicenseMode.USER_LICENSE;
        using (LicenseInformationForm form = new LicenseInformationForm(shell.Descriptor, "No license found", info, false))
        {
          form.Show();
          // Runs pending messages so the form's handlers have updated the labels before they are
          // read.
          Application.DoEvents();
          Assert.AreEqual("MelbeTra License Information", form.Text);
          Assert.AreEqual("&Free evaluation not available", Find<RadioButton>(form, "myEvaluationRadio").Text);
          Find<TextBox>(form, "myUserNameEdit").Text = "John Smith";
          // Here a space splits the key, and it is dropped like the line break in the other
          // dialog.
          Find<TextBox>(form, "myLicenseKeyEdit").Text = "QUJDREVGR0hJSktM TU5PUFFSU1RVVldY";
          Application.DoEvents();
          Assert.AreEqual("The license key is invalid", Find<Label>(form, "myDetailsLabel").Text);
          Assert.IsFalse(Find<Button>(form, "myOkButton").Enabled);

          // License server mode needs no key, so OK is enabled even though the typed key is still
          // refused.
          Find<RadioButton>(form, "myLicenseServerRadio").Checked = true;
          Assert.AreEqual(LicenseMode.LICENSE_SERVER, form.LicenseMode);
          Assert.IsTrue(Find<Button>(form, "myOkButton").Enabled);
        }
      }
      finally
      {
        // In finally so the global shell instance is cleared even when an assertion fails, and
        // later tests start without it.
        JetBrains.MelbeTra.Shell.Shell.SetInstance(null);
      }
    }

    [Test]
    public void CheckerRefusesKeysThatDoNotFitTheUser()
    {
      LicenseChecker notBase64 = new LicenseChecker(PUBLIC_KEY, "John Smith", "", "not a key!");
      // A key that is not base64 still counts as present, but its checksum fails. An empty key
      // counts as no license at all.
      Assert.IsTrue(notBase64.HasLicense);
      Assert.IsFalse(notBase64.IsChecksumOK);

      Assert.IsFalse(new LicenseChecker(PUBLIC_KEY, "John Smith", "", "").HasLicense);
      // Well-formed key text of the right length still fails the checksum.
      Assert.IsFalse(new LicenseChecker(PUBLIC_KEY, "John Smith", "", "QUJDREVGR0hJSktMTU5PUFFSU1RVVldY").IsChecksumOK);
    }

    /// <summary>
    /// Only the top-level controls are included, in Controls order, each followed by "|". So the
    /// asserted fragments depend on which controls sit next to each other.
    /// </summary>
    private static string ShownText(Form form)
    {
      string text = "";
      foreach (Control control in form.Controls)
        text += control.Text + "|";
      return text;
    }

    [Test]
    public void SubmissionResultFormShowsTheRequest()
    {
      // Request 42, not updated and with no XML, reads as created, with "#42" in the next control.
      using (SubmissionResultForm form = new SubmissionResultForm(new SubmissionResult(42, false, null), "http://tracker.example/issue/{0}"))
        StringAssert.Contains("Request|has been created|#42|", ShownText(form));

      // The updated flag alone switches the wording from created to updated.
      using (SubmissionResultForm form = new SubmissionResultForm(new SubmissionResult(42, true, null), "{0}"))
        StringAssert.Contains("has been updated", ShownText(form));
    }

    [Test]
    public void SubmissionResultFormTellsAFixedRequest()
    {
      XmlDocument fixedIn = new XmlDocument();
      fixedIn.LoadXml("<request state='Fixed' fixedInBuild='1234'/>");
      // A Fixed state with a numeric build puts the build number into the sentence.
      using (SubmissionResultForm form = new SubmissionResultForm(new SubmissionResult(7, false, fixedIn), "{0}"))
        StringAssert.Contains(") has already been FIXED in build 1234", ShownText(form));

      XmlDocument noBuild = new XmlDocument();
      noBuild.LoadXml("<request state='Fixed' fixedInBuild='soon'/>");
      // A build that is not a number leaves the sentence without one, so "FIXED" is directly
      // followed by the separator.
      using (SubmissionResultForm form = new SubmissionResultForm(new SubmissionResult(7, false, noBuild), "{0}"))
        StringAssert.Contains(") has already been FIXED|", ShownText(form));

      XmlDocument open = new XmlDocument();
      open.LoadXml("<request state='Open' fixedInBuild='1234'/>");
      // Only the Fixed state changes the message. An Open request with a build still reads as
      // created.
      using (SubmissionResultForm form = new SubmissionResultForm(new SubmissionResult(7, false, open), "{0}"))
        StringAssert.Contains("has been created", ShownText(form));
    }
  }
}
