using System.Collections;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using JetBrains.MelbeTra.CodeInsight.Editor.Actions.CodeCompletion;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Shell.VS;
using JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.LiveTemplates;
using NUnit.Framework;
using MelbeTraShell = JetBrains.MelbeTra.Shell.Shell;

namespace JetBrains.MelbeTra.Tests
{
  /// <summary>
  /// The add-in's windows and settings: the commands that show the options, the tips, the tool
  /// windows, the stack trace explorer and the licence information, and that close documents, in one host whose shell keeps
  /// its settings in a folder of its own; and the licence form of the start.
  /// </summary>
  [TestFixture, Apartment(System.Threading.ApartmentState.STA)]
  public class WindowCommandsTest
  {
    private const string BASKET = "namespace Shop\n{\n  public class Basket\n  {\n    private Item myItem = new Item();\n\n    public int Total()\n    {\n      return myItem.Price(2);\n    }\n  }\n}\n";
    private const string ITEM = "namespace Shop\n{\n  public class Item\n  {\n    public int Price(int count)\n    {\n      return count * 10;\n    }\n  }\n}\n";

    private readonly string mySettings = Path.Combine(Path.GetTempPath(), "MelbeTraSettings" + System.Guid.NewGuid().ToString("N"));
    private AddInHost myHost;

    /// <summary>
    /// With the language the add-in's assembly list loads (VB, whose option pages the dialog
    /// shows).
    /// </summary>
    private void Start()
    {
      myHost = new AddInHost(false, mySettings, "Basket.cs", BASKET, "Item.cs", ITEM);
      MelbeTraShell.Instance.LoadAssemblies(typeof (JetBrains.MelbeTra.VB.Psi.Impl.VBLanguageService).Assembly);
    }

    [OneTimeSetUp]
    public void SetUp()
    {
      Start();
    }

    [OneTimeTearDown]
    public void TearDown()
    {
      myHost.Dispose();
      if (Directory.Exists(mySettings))
        Directory.Delete(mySettings, true);
    }

    /// <summary>
    /// The options dialog lists its pages (the Visual Basic node holds four), each with its controls;
    /// a setting the user changes is saved on OK and read back on the next start (after which the
    /// tests go on in that host).
    /// </summary>
    [Test]
    public void ShowOptionsSavesAChangedSettingForTheNextStart()
    {
      ArrayList pages = new ArrayList();
      using (HostUser user = new HostUser())
      {
        user.Answer(typeof (global::MelbeTra.OptionsUI.Options), delegate(Form options)
        {
          TreeList tree = (TreeList) HostUser.Member(options, "treeView");
          ArrayList nodes = new ArrayList(tree.Nodes);
          for (int i = 0; i < nodes.Count; i++)
            nodes.InsertRange(i + 1, ((TreeListNode) nodes[i]).Nodes);
          foreach (TreeListNode node in nodes)
          {
            tree.FocusedNode = node;
            UserControl page = (UserControl) HostUser.Member(node.Tag, "myControl");
            pages.Add(node.GetValue(0) + (page == null ? "" : ":" + (page.Visible && page.Controls.Count > 0)));
            if ((string) node.GetValue(0) == "Code Completion")
              ((CheckBox) HostUser.Member(page, "autoCompleteBasicCheckbox")).Checked = false;
          }
          ((Button) HostUser.Member(options, "btnOK")).PerformClick();
        });
        Assert.IsTrue(CodeCompletionController.Instance.AutoCompleteBasicCompletion, "the default");
        Assert.IsTrue(myHost.Exec("ShowOptions"));
        CollectionAssert.IsEmpty(user.Faults);
        Assert.IsFalse(CodeCompletionController.Instance.AutoCompleteBasicCompletion);
      }
      CollectionAssert.AreEqual(new string[] {"Appearance:True", "Code Completion:True", "Warnings and Errors:True", "Live Templates:True", "Surround With:True", "Caches:True", "Visual Basic", "Blank Lines:True", "Line Breaks and Wrapping:True", "Spaces:True", "Other:True"}, pages);
      myHost.Dispose();
      Start();
      Assert.IsFalse(CodeCompletionController.Instance.AutoCompleteBasicCompletion, "read back on the next start");
    }

    private static ArrayList SurroundDescriptions()
    {
      ArrayList descriptions = new ArrayList();
      foreach (JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.Surround.ISurround surround in JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.Surround.SurroundManager.Instance.Surrounds)
        descriptions.Add(surround.Description);
      return descriptions;
    }

    /// <summary>
    /// The order of the surround templates is saved with the settings (as the options dialog's OK
    /// saves them); at the next start every surround template is offered again, those the saved
    /// order does not name (the built-in ones get new IDs at each start) after the others.
    /// </summary>
    [Test]
    public void SurroundTemplatesAreAllOfferedAfterTheNextStart()
    {
      CollectionAssert.AreEqual(new string[] {"if", "try / finally", "#region"}, SurroundDescriptions());
      MelbeTraShell.Instance.WriteToXml();
      myHost.Dispose();
      Start();
      CollectionAssert.AreEqual(new string[] {"if", "try / finally", "#region"}, SurroundDescriptions());
    }

    /// <summary>
    /// A new live template (Live Templates, Add): OK stays disabled while the text holds a variable
    /// whose macro has a parameter not set, and follows the text as it is edited.
    /// </summary>
    [Test]
    public void LiveTemplateDialogRechecksItsTextAsItIsEdited()
    {
      ArrayList enabled = new ArrayList();
      using (HostUser user = new HostUser())
      {
        user.Answer(typeof (global::MelbeTra.LiveTemplates.TemplateConfigurationDialog), delegate(Form dialog)
        {
          Control text = (Control) HostUser.Member(HostUser.Member(dialog, "templateConfiguration1"), "myRichTextBox");
          global::MelbeTra.LiveTemplates.VariablesManager variables = (global::MelbeTra.LiveTemplates.VariablesManager) HostUser.Member(dialog, "myVariablesManager");
          text.Text = "$a$";
          AddInHost.WaitFor(delegate { return variables.Fields.Length == 1; });
          // The macro chosen for the variable (its Change macro... link), its parameter not set yet.
          MacroCallExpression capitalize = new MacroCallExpression(MacroManager.Instance.GetMacroByName("capitalize"));
          capitalize.AddParameter(null);
          variables.Fields[0].Expression = capitalize;
          ((TextBox) HostUser.Member(dialog, "myAbbreviationTextBox")).Text = "x";
          enabled.Add(((Button) HostUser.Member(dialog, "myOKButton")).Enabled);
          text.Text = "";
          AddInHost.WaitFor(delegate { return variables.Fields.Length == 0; });
          enabled.Add(((Button) HostUser.Member(dialog, "myOKButton")).Enabled);
          text.Text = "$a$";
          AddInHost.WaitFor(delegate { return variables.Fields.Length == 1; });
          enabled.Add(((Button) HostUser.Member(dialog, "myOKButton")).Enabled);
          dialog.DialogResult = DialogResult.Cancel;
        });
        user.Answer(typeof (global::MelbeTra.OptionsUI.Options), delegate(Form options)
        {
          foreach (TreeListNode node in ((TreeList) HostUser.Member(options, "treeView")).Nodes)
            if ((string) node.GetValue(0) == "Live Templates")
            {
              node.TreeList.FocusedNode = node;
              ((Button) HostUser.Member(HostUser.Member(node.Tag, "myControl"), "myAddButton")).PerformClick();
            }
          options.DialogResult = DialogResult.Cancel;
        });
        Assert.IsTrue(myHost.Exec("ShowOptions"));
        CollectionAssert.IsEmpty(user.Faults);
      }
      CollectionAssert.AreEqual(new bool[] {false, true, false}, enabled);
    }

    private static string BrowserText(Control window)
    {
      return ((Control) HostUser.Member(HostUser.Member(window, "myBrowser"), "myText")).Text;
    }

    /// <summary>
    /// The tip form shows the tip due first (Goto Type needs the least work), and the next one on
    /// the user's click.
    /// </summary>
    [Test]
    public void ShowTipsShowsTheTipsInTurn()
    {
      Assert.IsTrue(myHost.Exec("ShowTips"));
      Form tips = HostUser.Find(typeof (global::MelbeTra.TipsForm));
      StringAssert.StartsWith("Goto Type", BrowserText(tips));
      Assert.IsFalse(((Button) HostUser.Member(tips, "myPrevTipButton")).Enabled);
      ((Button) HostUser.Member(tips, "myNextTipButton")).PerformClick();
      StringAssert.StartsWith("Goto Declaration", BrowserText(tips));
      tips.Close();
    }

    /// <summary>
    /// The licence information command shows the licence form over the host's main window: with no licence stored,
    /// and no evaluation begun, its fields are blank.
    /// </summary>
    [Test]
    public void ShowLicenseInformationShowsTheLicenceForm()
    {
      string info = null;
      using (HostUser user = new HostUser())
      {
        user.Answer(typeof (JetBrains.MelbeTra.Shell.License.LicenseInfoForm), delegate(Form form)
        {
          info = ((TextBox) HostUser.Member(form, "myTextBoxLicenseInfo")).Text;
          form.Close();
        });
        Assert.IsTrue(myHost.Exec("ShowLicenseInformation"));
        CollectionAssert.IsEmpty(user.Faults);
      }
      Assert.AreEqual("User Name: \r\nLicense Key: \r\nExpiration Date: ", info);
    }

    private static Form NantBuildWindow()
    {
      foreach (Form form in Application.OpenForms)
        if (form.Text == "NAnt build" && form.Visible)
          return form;
      return null;
    }

    [Test]
    public void ShowWindowsShowsTheNantBuildWindow()
    {
      Assert.IsNull(NantBuildWindow());
      Assert.IsTrue(myHost.Exec("ShowWindows"));
      Assert.IsNotNull(NantBuildWindow());
      NantBuildWindow().Hide();
    }

    /// <summary>
    /// The user pastes a stack trace into the explorer's dialog: its frames in the solution's
    /// methods become links, and a click on one goes to the frame's line.
    /// </summary>
    [Test]
    public void ExploreStackTraceLinksTheFramesToTheirLines()
    {
      string trace = "System.Exception: out of stock\r\n   at Shop.Item.Price(Int32 count) in c:\\src\\Item.cs:line 7\r\n" +
        "   at Shop.Basket.Total() in c:\\src\\Basket.cs:line 9\r\n   at Shop.Other.Run() in c:\\src\\Other.cs:line 3\r\n";
      Clipboard.SetText(trace);
      using (HostUser user = new HostUser())
      {
        user.Answer(typeof (global::MelbeTra.ExploreStackTraceForm), delegate(Form form)
        {
          Assert.AreEqual(trace, ((global::MelbeTra.ExploreStackTraceForm) form).TraceText, "pasted from the clipboard");
          form.DialogResult = DialogResult.OK;
        });
        Assert.IsTrue(myHost.Exec("ExploreStackTrace"));
        CollectionAssert.IsEmpty(user.Faults);
      }
      object explorer = MelbeTraShell.Instance.GetComponent(typeof (global::MelbeTra.Connect).Assembly.GetType("MelbeTra.StackTraceExplorer"));
      LinkLabel page = (LinkLabel) HostUser.Member(HostUser.Member(explorer, "myBrowser"), "myLabel");
      StringAssert.Contains("at Shop.Other.Run() in c:\\src\\Other.cs:line 3", page.Text);
      ArrayList links = new ArrayList();
      foreach (LinkLabel.Link link in page.Links)
        links.Add(page.Text.Substring(link.Start, link.Length));
      CollectionAssert.AreEqual(new string[] {"Item.cs:line 7", "Basket.cs:line 9"}, links);
      typeof (LinkLabel).GetMethod("OnLinkClicked", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(page, new object[] {new LinkLabelLinkClickedEventArgs(page.Links[1])});
      IEditor editor = MelbeTraShell.Instance.EditorManager.GetActiveEditor();
      Assert.AreEqual(myHost.PathOf("Basket.cs"), editor.Document.ProjectItem.Location);
      Assert.AreEqual(BASKET.IndexOf("      return myItem"), editor.CaretModel.GetOffset());
    }

    private bool IsOpen(string file)
    {
      return myHost.Dte.Solution.FindProjectItem(myHost.PathOf(file)).get_IsOpen(EnvDTE.Constants.vsViewKindCode);
    }

    /// <summary>
    /// Close All But This leaves the active document open; Close All closes it too.
    /// </summary>
    [Test]
    public void VSCloseAllButThisAndVSCloseAllCloseTheDocuments()
    {
      myHost.Open("Item.cs", "Price");
      myHost.Open("Basket.cs", "Total");
      Assert.IsTrue(myHost.Exec("VSCloseAllButThis"));
      Assert.IsFalse(IsOpen("Item.cs"));
      Assert.IsTrue(IsOpen("Basket.cs"));
      Assert.IsTrue(myHost.Exec("VSCloseAll"));
      Assert.IsFalse(IsOpen("Basket.cs"));
      Assert.IsNull(myHost.Dte.ActiveDocument);
    }
  }

  /// <summary>
  /// The licence form as the add-in's start shows it (the licence information command shows it
  /// only once the check has passed): a key the user makes up is refused, and the start with it.
  /// </summary>
  [TestFixture, Apartment(System.Threading.ApartmentState.STA)]
  public class LicenceFormTest
  {
    [Test]
    public void StartRefusesAMadeUpKey()
    {
      VisualStudio.Dte dte = new VisualStudio.Dte();
      dte.MainForm = new Form();
      VisualStudio.AddIn addIn = new VisualStudio.AddIn(dte, "MelbeTra", "MelbeTra.Connect");
      addIn.Object = new global::MelbeTra.Connect();
      bool accepted = true;
      using (HostUser user = new HostUser())
      {
        user.Answer(typeof (JetBrains.MelbeTra.Shell.License.LicenseInformationForm), delegate(Form form)
        {
          ((RadioButton) HostUser.Member(form, "myUserLicenseRadio")).Checked = true;
          ((TextBox) HostUser.Member(form, "myUserNameEdit")).Text = "Some User";
          ((TextBox) HostUser.Member(form, "myLicenseKeyEdit")).Text = "QWERTYUIOPASDFGHJKLZXCVBNMqwertyuiopasdfghjklzxcvbnm1234567890";
          accepted = ((Button) HostUser.Member(form, "myOkButton")).Enabled;
          ((Button) HostUser.Member(form, "myCancelButton")).PerformClick();
        });
        addIn.Connect(Extensibility.ext_ConnectMode.ext_cm_Startup);
        Assert.IsFalse(accepted, "the key is refused");
        CollectionAssert.IsEmpty(user.Faults);
      }
      Assert.IsNull(MelbeTraShell.Instance, "the start refused");
      Assert.IsNull(VSConnectivity.ApplicationObject);
    }
  }
}
