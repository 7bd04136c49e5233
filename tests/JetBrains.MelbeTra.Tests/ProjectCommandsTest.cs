using System.Collections;
using System.IO;
using System.Xml;
using System.Windows.Forms;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.ProjectModel;
using NUnit.Framework;
using MelbeTraShell = JetBrains.MelbeTra.Shell.Shell;

namespace JetBrains.MelbeTra.Tests
{
  /// <summary>
  /// The project commands, run on a project or file the user selects in the host's solution
  /// explorer, each answering its dialog: the project's items afterwards, in the add-in's model and
  /// in the project file on disk. Each works on files of its own, so the tests share one host.
  /// </summary>
  [TestFixture, Apartment(System.Threading.ApartmentState.STA)]
  public class ProjectCommandsTest
  {
    private const string ITEM = "namespace Shop\n{\n  public class Item\n  {\n  }\n}\n";

    private AddInHost myHost;
    private string myFolder;

    [OneTimeSetUp]
    public void SetUp()
    {
      myHost = new AddInHost("Item.cs", ITEM, "Stock.cs", "class Stock {}\n", "Order.cs", "class Order {}\n");
      myFolder = Path.GetDirectoryName(Path.GetDirectoryName(myHost.PathOf("Item.cs")));
    }

    [OneTimeTearDown]
    public void TearDown()
    {
      myHost.Dispose();
    }

    private string Write(string file, string text)
    {
      string path = Path.Combine(myFolder, file);
      Directory.CreateDirectory(Path.GetDirectoryName(path));
      File.WriteAllText(path, text);
      return path;
    }

    private static IProject Project
    {
      get { return MelbeTraShell.Instance.ProjectManager.GetCurrentSolution().GetProject("Project"); }
    }

    /// <summary>
    /// The items the project file on disk lists: kind, file and (for a linked file) its place.
    /// </summary>
    private string[] ProjectFile
    {
      get
      {
        XmlDocument document = new XmlDocument();
        document.Load(Path.Combine(myFolder, "Project/Project.csproj"));
        ArrayList items = new ArrayList();
        foreach (XmlElement item in document.SelectNodes("//ItemGroup/*"))
          items.Add(item.Name + " " + item.GetAttribute("Include") + (item["Link"] == null ? "" : " as " + item["Link"].InnerText));
        return (string[]) items.ToArray(typeof (string));
      }
    }

    /// <summary>
    /// The user selects the project (or its file) in the solution explorer, runs the command and
    /// answers its dialog.
    /// </summary>
    private void Run(string command, string file, System.Type dialog, HostUser.FormAnswer answer)
    {
      EnvDTE.Project project = myHost.Dte.Solution.Projects.Item(1);
      ((VisualStudio.SelectedItems) myHost.Dte.SelectedItems).Select(file == null ? (object) project : myHost.Dte.Solution.FindProjectItem(myHost.PathOf(file)));
      using (HostUser user = new HostUser())
      {
        user.Answer(dialog, delegate(Form form)
        {
          answer(form);
          form.DialogResult = DialogResult.OK;
        });
        Assert.IsTrue(myHost.Exec(command));
        CollectionAssert.IsEmpty(user.Faults);
        CollectionAssert.IsEmpty(user.Cancelled);
      }
    }

    private static void Type(Form form, string field, string text)
    {
      ((TextBox) HostUser.Member(form, field)).Text = text;
    }

    /// <summary>
    /// The files of a folder on disk, its subfolders' too, are linked into a folder of the project.
    /// </summary>
    [Test]
    public void LinkDirectoryLinksTheFolderFiles()
    {
      string tax = Write("Lib/Tax.cs", "class Tax {}\n");
      string rate = Write("Lib/Sub/Rate.cs", "class Rate {}\n");
      Run("LinkDirectory", null, typeof (global::MelbeTra.AddToProjectForm), delegate(Form form)
      {
        Type(form, "myPathTextBox", Path.Combine(myFolder, "Lib"));
        Type(form, "myProjectPathTextBox", "/Project/Lib");
      });
      IProjectItem lib = Project.GetSubItem("Lib");
      Assert.AreEqual(tax, lib.GetSubItem("Tax.cs").Location);
      Assert.AreEqual(rate, lib.GetSubItem("Sub").GetSubItem("Rate.cs").Location);
      CollectionAssert.IsSubsetOf(new string[] {"Compile ..\\Lib\\Tax.cs as Lib\\Tax.cs", "Compile ..\\Lib\\Sub\\Rate.cs as Lib\\Sub\\Rate.cs"}, ProjectFile);
    }

    /// <summary>
    /// A file elsewhere on disk is linked into the project.
    /// </summary>
    [Test]
    public void LinkFileLinksTheFile()
    {
      string money = Write("Shared/Money.cs", "class Money {}\n");
      Run("LinkFile", null, typeof (global::MelbeTra.AddToProjectForm), delegate(Form form)
      {
        Type(form, "myPathTextBox", money);
      });
      Assert.AreEqual(money, Project.GetSubItem("Money.cs").Location);
      CollectionAssert.Contains(ProjectFile, "Compile ..\\Shared\\Money.cs as Money.cs");
    }

    /// <summary>
    /// A new empty file is made in the project's folder, joins the project and opens in the
    /// editor.
    /// </summary>
    [Test]
    public void LinkNewFileMakesOpensAndAddsTheFile()
    {
      Run("LinkNewFile", null, typeof (global::MelbeTra.AddNewItemForm), delegate(Form form)
      {
        Assert.AreEqual(Path.GetDirectoryName(myHost.PathOf("Item.cs")), ((global::MelbeTra.AddNewItemForm) form).FileDirectory, "the project's folder");
        Type(form, "myNameTextBox", "Invoice.cs");
      });
      Assert.AreEqual("", File.ReadAllText(myHost.PathOf("Invoice.cs")));
      Assert.IsNotNull(Project.GetSubItem("Invoice.cs"));
      CollectionAssert.Contains(ProjectFile, "Compile Invoice.cs");
      IEditor editor = MelbeTraShell.Instance.EditorManager.GetActiveEditor();
      Assert.AreEqual(myHost.PathOf("Invoice.cs"), editor.Document.ProjectItem.Location);
    }

    /// <summary>
    /// A new file named as one already in the folder is not made: that file keeps its text.
    /// </summary>
    [Test]
    public void LinkNewFileKeepsAFileOfTheSameName()
    {
      string price = Write("Project/Price.cs", "class Price {}\n");
      ((VisualStudio.SelectedItems) myHost.Dte.SelectedItems).Select(myHost.Dte.Solution.Projects.Item(1));
      using (HostUser user = new HostUser())
      {
        user.Answer(typeof (global::MelbeTra.AddNewItemForm), delegate(Form form)
        {
          Type(form, "myNameTextBox", "Price.cs");
          form.DialogResult = DialogResult.OK;
        });
        try
        {
          myHost.Exec("LinkNewFile");
        }
        catch (Util.InternalErrorException)
        {
          // The action logs the failure before its message box; the test host fails a logged exception.
        }
      }
      Assert.AreEqual("class Price {}\n", File.ReadAllText(price));
    }

    /// <summary>
    /// A folder linked with a mask of folder names leaves those out, and, kept in step with the
    /// disk, is saved with the solution's settings at its place in the project.
    /// </summary>
    [Test]
    public void LinkDirectoryMaskAndTrackedFolderSaved()
    {
      Write("Rates/Rate.cs", "class Rate {}\n");
      Write("Rates/bin/Old.cs", "class Old {}\n");
      Run("LinkDirectory", null, typeof (global::MelbeTra.AddToProjectForm), delegate(Form form)
      {
        Type(form, "myPathTextBox", Path.Combine(myFolder, "Rates"));
        Type(form, "myProjectPathTextBox", "/Project/Rates");
        Type(form, "myExcludeTextBox", "^bin$");
        ((CheckBox) HostUser.Member(form, "myTrackedCheckBox")).Checked = true;
      });
      Assert.IsNull(Project.GetSubItem("Rates").GetSubItem("bin"));
      global::MelbeTra.PersistenceManager.Serialize();
      XmlDocument options = new XmlDocument();
      options.Load(Path.Combine(myFolder, "MelbetraOptions.xml"));
      Assert.IsNotNull(options.SelectSingleNode("//ProjectDirectory[@projectPath='/Project/Rates']"));
    }

    /// <summary>
    /// The file is renamed on disk, in the project file and in the add-in's project.
    /// </summary>
    [Test]
    public void RenameProjectFileRenamesTheFile()
    {
      Run("RenameProjectFile", "Stock.cs", typeof (global::MelbeTra.RenameDialog), delegate(Form form)
      {
        Type(form, "myNameTextBox", "Store.cs");
      });
      Assert.IsFalse(File.Exists(myHost.PathOf("Stock.cs")));
      Assert.AreEqual("class Stock {}\n", File.ReadAllText(myHost.PathOf("Store.cs")));
      Assert.IsNull(Project.GetSubItem("Stock.cs"));
      Assert.AreEqual(myHost.PathOf("Store.cs"), Project.GetSubItem("Store.cs").Location);
      CollectionAssert.Contains(ProjectFile, "Compile Store.cs");
      CollectionAssert.DoesNotContain(ProjectFile, "Compile Stock.cs");
    }

    /// <summary>
    /// A folder linked to one on disk follows it: a file made there joins, one deleted leaves.
    /// </summary>
    [Test]
    public void SynchronizeProjectFollowsTheFolderOnDisk()
    {
      string fee = Write("Fees/Fee.cs", "class Fee {}\n");
      string charge = Write("Fees/Charge.cs", "class Charge {}\n");
      Run("LinkDirectory", null, typeof (global::MelbeTra.AddToProjectForm), delegate(Form form)
      {
        Type(form, "myPathTextBox", Path.GetDirectoryName(fee));
        Type(form, "myProjectPathTextBox", "/Project/Fees");
        ((CheckBox) HostUser.Member(form, "myTrackedCheckBox")).Checked = true;
      });
      File.Delete(charge);
      string levy = Write("Fees/Levy.cs", "class Levy {}\n");
      EnvDTE.ProjectItem fees = myHost.Dte.Solution.Projects.Item(1).ProjectItems.Item("Fees");
      ((VisualStudio.SelectedItems) myHost.Dte.SelectedItems).Select(fees);
      Assert.IsTrue(myHost.Exec("SynchronizeProject"));
      IProjectItem folder = Project.GetSubItem("Fees");
      Assert.AreEqual(fee, folder.GetSubItem("Fee.cs").Location);
      Assert.AreEqual(levy, folder.GetSubItem("Levy.cs").Location);
      Assert.IsNull(folder.GetSubItem("Charge.cs"));
      CollectionAssert.IsSubsetOf(new string[] {"Compile ..\\Fees\\Fee.cs as Fees\\Fee.cs", "Compile ..\\Fees\\Levy.cs as Fees\\Levy.cs"}, ProjectFile);
      CollectionAssert.DoesNotContain(ProjectFile, "Compile ..\\Fees\\Charge.cs as Fees\\Charge.cs");
    }

    /// <summary>
    /// The project's properties: the targets of the NAnt build files the user loaded to run before
    /// and after its build; the form shows them saved when opened again.
    /// </summary>
    [Test]
    public void EditProjectPropertiesSavesTheBuildTargets()
    {
      string build = Write("shop.build", "<project name=\"shop\" default=\"compile\"><target name=\"compile\"/><target name=\"pack\"/></project>");
      object nant = HostUser.Member(typeof (global::MelbeTra.NantBuildManager), "nantBuildCtl");
      nant.GetType().GetMethod("AddBuildFile", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(nant, new object[] {build});
      ArrayList targets = new ArrayList();
      Run("EditProjectProperties", null, typeof (global::MelbeTra.ProjectPropertiesForm), delegate(Form form)
      {
        ComboBox before = (ComboBox) HostUser.Member(form, "myBeforeCombo");
        foreach (object target in before.Items)
          targets.Add(target.ToString());
        before.SelectedIndex = 3;
        ((ComboBox) HostUser.Member(form, "myAfterCombo")).SelectedIndex = 2;
        ((Button) HostUser.Member(form, "myOKButton")).PerformClick();
      });
      CollectionAssert.AreEqual(new string[] {"<none>", "compile (shop.build)", "compile (shop.build)", "pack (shop.build)"}, targets);
      Assert.AreEqual("pack", global::MelbeTra.BuildManager.GetBeforeBuildAction("Project").Target.Name);
      Run("EditProjectProperties", null, typeof (global::MelbeTra.ProjectPropertiesForm), delegate(Form form)
      {
        Assert.AreEqual("pack (shop.build)", ((ComboBox) HostUser.Member(form, "myBeforeCombo")).Text);
        Assert.AreEqual("compile (shop.build)", ((ComboBox) HostUser.Member(form, "myAfterCombo")).Text);
      });
    }

    /// <summary>
    /// Build targets cleared in the project's properties (none) leave nothing to save: the
    /// settings are still written beside the solution, as the add-in does before the solution
    /// closes, with no build action.
    /// </summary>
    [Test]
    public void EditProjectPropertiesClearedTargetsStillLetTheSettingsBeSaved()
    {
      Run("EditProjectProperties", null, typeof (global::MelbeTra.ProjectPropertiesForm), delegate(Form form)
      {
        ((ComboBox) HostUser.Member(form, "myBeforeCombo")).SelectedIndex = 0;
        ((ComboBox) HostUser.Member(form, "myAfterCombo")).SelectedIndex = 0;
        ((Button) HostUser.Member(form, "myOKButton")).PerformClick();
      });
      global::MelbeTra.PersistenceManager.Serialize();
      XmlDocument saved = new XmlDocument();
      saved.Load(Path.Combine(myFolder, "MelbetraOptions.xml"));
      Assert.IsNotNull(saved.SelectSingleNode("//ExecuteBeforeBuild"));
      Assert.IsNull(saved.SelectSingleNode("//BeforeBuildAction | //AfterBuildAction"));
    }
  }
}
