using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using DevExpress.XtraTreeList.Nodes;
using JetBrains.MelbeTra.ActionManagement;
using JetBrains.MelbeTra.Component;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Tests;
using JetBrains.MelbeTra.UI.AbstractTreeBuilder.DevExpressTree;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Vcs.Commit;
using JetBrains.MelbeTra.Vcs.Cvs;
using JetBrains.MelbeTra.Vcs.SCI;
using NUnit.Framework;
using MelbeTraShell = JetBrains.MelbeTra.Shell.Shell;

namespace JetBrains.MelbeTra.Vcs.Tests
{
  /// <summary>
  /// Version control in the add-in (its configuration, VS_ADDIN, with the newer assemblies loaded), behind the
  /// licence check as tests/JetBrains.MelbeTra.Tests does it: a solution of three files that is a CVS working
  /// copy (a repository made by the test with the cvs client), its VCS id "cvs" in vcs.xml beside it.
  /// </summary>
  [TestFixture, Apartment(ApartmentState.STA)]
  public class CommitTest
  {
    private AddInHost myHost;
    private string myFolder;
    private string myRepository;
    private HostUser myUser;

    private static string Cvs(string folder, params string[] args)
    {
      ProcessStartInfo info = new ProcessStartInfo("cvs", string.Join(" ", args));
      info.WorkingDirectory = folder;
      info.UseShellExecute = false;
      info.RedirectStandardOutput = info.RedirectStandardError = true;
      using (Process process = Process.Start(info))
      {
        string output = process.StandardOutput.ReadToEnd() + process.StandardError.ReadToEnd();
        process.WaitForExit();
        return output;
      }
    }

    [SetUp]
    public void SetUp()
    {
      MelbeTraShell.Release();
      AddInHost.Configuration = ProgramConfigurations.VS_ADDIN;
      myHost = new AddInHost(new System.Reflection.Assembly[] {
        typeof (ActionManager).Assembly, typeof (TabControl.TabControlX).Assembly,
        typeof (WindowManagement.WindowManager).Assembly, typeof (VcsManager).Assembly, typeof (CvsVcsFactory).Assembly},
        "Shapes.cs", "class Shape {}\n", "Square.cs", "class Square : Shape {}\n", "Circle.cs", "class Circle : Shape {}\n");
      myFolder = Path.GetDirectoryName(Path.GetDirectoryName(myHost.PathOf("Shapes.cs")));

      // The solution's folder becomes a working copy of a new repository, as a checkout leaves it.
      myRepository = myFolder + ".cvsroot";
      Cvs(myFolder, "-d", myRepository, "init");
      Cvs(myFolder, "-d", myRepository, "-Q", "import", "-m", "start", "Solution", "vendor", "start");
      Cvs(Path.GetDirectoryName(myFolder), "-d", myRepository, "-Q", "checkout", "-d", Path.GetFileName(myRepository) + ".co", "Solution");
      string checkout = myRepository + ".co";
      foreach (string folder in new string[] {"", "Project"})
      {
        Directory.CreateDirectory(Path.Combine(Path.Combine(myFolder, folder), "CVS"));
        foreach (string file in Directory.GetFiles(Path.Combine(Path.Combine(checkout, folder), "CVS")))
          File.Copy(file, Path.Combine(Path.Combine(Path.Combine(myFolder, folder), "CVS"), Path.GetFileName(file)), true);
      }
      Directory.Delete(checkout, true);
      File.WriteAllText(Path.Combine(myFolder, "vcs.xml"), "<vcs id=\"cvs\"/>");
      Reopen();
      myUser = new HostUser();
    }

    [TearDown]
    public void TearDown()
    {
      if (myUser != null)
        myUser.Dispose();
      myHost.Dispose();
      if (Directory.Exists(myRepository))
        Directory.Delete(myRepository, true);
      AddInHost.Configuration = ProgramConfigurations.TEST;
    }

    /// <summary>
    /// The solution is closed (its settings written), the files named deleted, and the solution opened again; the
    /// user's hand is gone first (it would cancel the progress window of the opening).
    /// </summary>
    private void Reopen(params string[] deleted)
    {
      if (myUser != null)
        myUser.Dispose();
      myUser = null;
      myHost.Dte.Solution.Close(false);
      foreach (string name in deleted)
        File.Delete(Path.Combine(myFolder, name));
      myHost.Dte.Solution.Open(Path.Combine(myFolder, "Solution.sln"));
      Application.DoEvents();
    }

    private ISolution Solution
    {
      get { return MelbeTraShell.Instance.ProjectManager.GetSolutions()[0]; }
    }

    /// <summary>
    /// The node of the local tree whose text is the name (the user's click on it selects it alone).
    /// </summary>
    private static TreeListNode Select(Form visualCommit, string name)
    {
      SimpleTreeControl tree = (SimpleTreeControl) HostUser.Member(HostUser.Member(visualCommit, "panelTrees"), "treeListLocal");
      foreach (DevExpressTreeNode node in Nodes(tree.Nodes))
        if (node.RichText != null && node.RichText.Text == name)
        {
          tree.Selection.Clear();
          tree.Selection.Add(node);
          return node;
        }
      return null;
    }

    private static ArrayList Nodes(TreeListNodes nodes)
    {
      ArrayList all = new ArrayList();
      foreach (TreeListNode node in nodes)
      {
        all.Add(node);
        all.AddRange(Nodes(node.Nodes));
      }
      return all;
    }

    private static ArrayList Names(Form visualCommit)
    {
      ArrayList names = new ArrayList();
      SimpleTreeControl tree = (SimpleTreeControl) HostUser.Member(HostUser.Member(visualCommit, "panelTrees"), "treeListLocal");
      foreach (DevExpressTreeNode node in Nodes(tree.Nodes))
        if (node.RichText != null)
          names.Add(node.RichText.Text);
      return names;
    }

    private static Type VisualCommitType
    {
      get { return typeof (CommitSettings).Assembly.GetType("JetBrains.MelbeTra.Vcs.Commit.VisualCommit"); }
    }

    /// <summary>
    /// Square.cs and Shapes.cs changed, Triangle.cs added, notes.txt unknown to cvs: Vcs.Commit lists the three
    /// (not the unknown file); the user excludes Shapes.cs, types a description and commits all. cvs then has
    /// Square.cs and Triangle.cs with the description and Shapes.cs still changed; the exclusion is saved with
    /// the solution and holds when it is opened again.
    /// </summary>
    [Test]
    public void CommitListsChangedFilesAndLeavesExcludedOut()
    {
      File.AppendAllText(myHost.PathOf("Square.cs"), "// sides\n");
      File.AppendAllText(myHost.PathOf("Shapes.cs"), "// work in progress\n");
      File.WriteAllText(myHost.PathOf("Triangle.cs"), "class Triangle : Shape {}\n");
      File.WriteAllText(myHost.PathOf("notes.txt"), "todo\n");
      Cvs(myFolder, "-Q", "add", "Project/Triangle.cs");

      ArrayList listed = null;
      myUser.Answer(VisualCommitType, delegate(Form form)
      {
        listed = Names(form);
        Select(form, "Shapes.cs");
        ActionManager.Instance.ExecuteAction("VisualCommitLocalGroup.exclude");
        ((TextBox) HostUser.Member(form, "textBoxDescription")).Text = "Square and triangle";
        ((Button) HostUser.Member(form, "buttonCommitAll")).PerformClick();
      });
      Assert.IsTrue(myHost.Exec("Vcs.Commit"));
      CollectionAssert.AreEqual(new ArrayList(), myUser.Faults);

      CollectionAssert.IsSubsetOf(new string[] {"Project", "Shapes.cs", "Square.cs", "Triangle.cs"}, listed);
      CollectionAssert.DoesNotContain(listed, "notes.txt");
      CollectionAssert.DoesNotContain(listed, "Circle.cs");
      string status = Cvs(myFolder, "-n", "-q", "update");
      StringAssert.Contains("M Project/Shapes.cs", status);
      StringAssert.DoesNotContain("Square.cs", status);
      StringAssert.DoesNotContain("Triangle.cs", status);
      StringAssert.Contains("Square and triangle", Cvs(myFolder, "log", "Project/Square.cs"));
      StringAssert.Contains("Square and triangle", Cvs(myFolder, "log", "Project/Triangle.cs"));

      FileSystemPath shapes = new FileSystemPath(myHost.PathOf("Shapes.cs"));
      Reopen();
      XmlDocument settings = new XmlDocument();
      settings.Load(Path.Combine(myFolder, "Solution.melbetraoptions"));
      StringAssert.Contains(shapes.FullPath, settings.SelectSingleNode("//ExcludedFromCommit").InnerText);
      Assert.AreEqual("cvs", ((XmlElement) settings.SelectSingleNode("//VCS")).GetAttribute("id"));
      Assert.IsTrue(ExcludedFromCommit.GetInstance(Solution).IsExcluded(shapes));
    }

    /// <summary>
    /// The user selects the changed Square.cs in the commit window and rolls it back: the file has its committed
    /// text again and the window's list no longer holds it; Shapes.cs, changed too, stays listed and changed.
    /// </summary>
    [Test]
    public void RollbackRestoresTheCommittedText()
    {
      File.AppendAllText(myHost.PathOf("Square.cs"), "// sides\n");
      File.AppendAllText(myHost.PathOf("Shapes.cs"), "// work in progress\n");
      ArrayList listed = null;
      myUser.Answer(VisualCommitType, delegate(Form form)
      {
        Select(form, "Square.cs");
        ActionManager.Instance.ExecuteAction("VisualCommitLocalGroup.rollback");
        listed = Names(form);
        form.Close();
      });
      Assert.IsTrue(myHost.Exec("Vcs.Commit"));
      CollectionAssert.AreEqual(new ArrayList(), myUser.Faults);

      Assert.AreEqual("class Square : Shape {}\n", File.ReadAllText(myHost.PathOf("Square.cs")));
      CollectionAssert.DoesNotContain(listed, "Square.cs");
      CollectionAssert.Contains(listed, "Shapes.cs");
      StringAssert.Contains("M Project/Shapes.cs", Cvs(myFolder, "-n", "-q", "update"));
    }

    /// <summary>
    /// The user selects Square.cs, changed while the solution was closed, in the commit window and asks for its
    /// diff: the diff window shows the text as last updated from the repository beside the file's text now.
    /// </summary>
    [Test]
    public void DiffShowsTheCommittedTextBesideTheLocal()
    {
      File.AppendAllText(myHost.PathOf("Square.cs"), "// sides\n");
      Reopen();
      myUser = new HostUser();
      string[] texts = null;
      myUser.Answer(typeof (Diff.VisualDiffForm), delegate(Form form)
      {
        HostUser.Screenshot();
        Diff.VisualDiff diff = (Diff.VisualDiff) form.Controls[0];
        texts = new string[] {((IDocument) HostUser.Member(diff, "myOldDocument")).GetText(), ((IDocument) HostUser.Member(diff, "myNewDocument")).GetText()};
        form.Close();
      });
      myUser.Answer(VisualCommitType, delegate(Form form)
      {
        Select(form, "Square.cs");
        ActionManager.Instance.ExecuteAction("VisualCommitLocalGroup.diff");
        form.Close();
      });
      Assert.IsTrue(myHost.Exec("Vcs.Commit"));
      CollectionAssert.AreEqual(new ArrayList(), myUser.Faults);

      CollectionAssert.AreEqual(new string[] {"class Square : Shape {}\n", "class Square : Shape {}\n// sides\n"}, texts);
    }

    /// <summary>
    /// Without a provider (a solution with no VCS id) Vcs.Commit is not available.
    /// </summary>
    [Test]
    public void CommitNeedsAProvider()
    {
      Reopen("vcs.xml", "Solution.melbetraoptions");
      Assert.IsFalse(myHost.Exec("Vcs.Commit"));
    }

    /// <summary>
    /// A file checked out read-only (as a watched module gives it) is made writable by the provider's
    /// "cvs edit" when an edit asks the document manager for it.
    /// </summary>
    [Test]
    public void EditOfAReadOnlyFileChecksItOut()
    {
      string square = myHost.PathOf("Square.cs");
      File.SetAttributes(square, FileAttributes.ReadOnly);
      IDocument document = myHost.Open("Square.cs", "Square").Document;
      Assert.AreEqual(Editor.EnsureWritableResult.SUCCESS, MelbeTraShell.Instance.DocumentManager.EnsureWritable(document));
      Assert.AreEqual((FileAttributes) 0, File.GetAttributes(square) & FileAttributes.ReadOnly);
      StringAssert.Contains("Square.cs", Cvs(myFolder, "editors"));
    }
  }
}
