using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using JetBrains.MelbeTra.ActionManagement;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.FindResultsView.Impl;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Caches;
using JetBrains.MelbeTra.Resources;
using JetBrains.MelbeTra.Tests;
using JetBrains.MelbeTra.UI.AbstractTreeBuilder.DevExpressTree;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.WindowManagement;
using NUnit.Framework;
using MelbeTraShell = JetBrains.MelbeTra.Shell.Shell;

namespace JetBrains.MelbeTra.FindResultsView.Tests
{
  /// <summary>
  /// The newer find results view in the add-in, behind the licence check as tests/JetBrains.MelbeTra.Tests runs the
  /// add-in's commands: the host has a solution of C# files open and the add-in's shell has loaded the newer
  /// assemblies of its list. The solution's FindResultsViewManager shows the usages of Shape.Area that a provider
  /// hands it; the user walks them from the view's panel.
  /// </summary>
  [TestFixture, Apartment(System.Threading.ApartmentState.STA)]
  public class FindResultsViewTest
  {
    private const string SHAPE = "namespace Geo\n{\n    public class Shape\n    {\n        public int Area()\n        {\n            return 1;\n        }\n    }\n}\n";
    private const string USER = "namespace Geo\n{\n    public class User\n    {\n        public int Sum(Shape s)\n        {\n            return s.Area() + s.Area();\n        }\n    }\n}\n";
    private const string OTHER = "namespace Plane\n{\n    public class Other\n    {\n        public int One(Geo.Shape s)\n        {\n            return s.Area();\n        }\n    }\n}\n";

    private AddInHost myHost;
    private HostUser myUser;

    [OneTimeSetUp]
    public void SetUp()
    {
      // The tree list shows its trial notice once per process; a user closes it.
      DevExpress.Utils.About.AboutProductsEx.DialogShown += delegate(object sender, EventArgs e)
      {
        ((DevExpress.Utils.About.AboutProductsEx) sender).OkButton.PerformClick();
      };
      myHost = new AddInHost(new Assembly[] {typeof (ActionManager).Assembly, typeof (TabControl.TabControlX).Assembly, typeof (WindowManager).Assembly, typeof (FindResultsViewManager).Assembly},
        "Shape.cs", SHAPE, "User.cs", USER, "Other.cs", OTHER);
      myUser = new HostUser();
    }

    [OneTimeTearDown]
    public void TearDown()
    {
      myUser.Dispose();
      myHost.Dispose();
    }

    [TearDown]
    public void NoWindowWasCancelled()
    {
      CollectionAssert.IsEmpty(myUser.Cancelled);
    }

    private ISolution Solution
    {
      get { return MelbeTraShell.Instance.ProjectManager.GetCurrentSolution(); }
    }

    /// <summary>
    /// The usages of Area() in the files, as a search hands them to the view: one tree section.
    /// </summary>
    private class UsagesProvider : IFindResultsItemsProvider
    {
      private readonly FindResultsViewTest myTest;
      /// <summary>
      /// The member a search hands with each usage, or null: the one the file's text names.
      /// </summary>
      public ITypeMember Member;

      public UsagesProvider(FindResultsViewTest test)
      {
        myTest = test;
      }

      public string Title
      {
        get { return "Usages of Area"; }
      }

      public FindResultsViewSection[] Sections()
      {
        System.Collections.ArrayList items = new System.Collections.ArrayList();
        foreach (string file in new string[] {"User.cs", "Other.cs"})
        {
          IProjectFile projectFile = (IProjectFile) myTest.Solution.FindProjectItem(myTest.myHost.PathOf(file));
          string text = File.ReadAllText(myTest.myHost.PathOf(file));
          for (int offset = text.IndexOf("Area()"); offset >= 0; offset = text.IndexOf("Area()", offset + 1))
            items.Add(Member == null ? new TextualFindResultsViewItem(projectFile, new TextRange(offset, offset + 4), true, false)
              : new TextualFindResultsViewItem(new TextRange(offset, offset + 4), Member, Member.GetContainingType(), null, true, false, projectFile));
        }
        return new FindResultsViewSection[] {new FindResultsViewSection("Usages", FindResultsItemsDisplayMode.Tree, (IFindResultsViewItem[]) items.ToArray(typeof (IFindResultsViewItem)))};
      }

      public int InitialSection
      {
        get { return 0; }
      }

      public void RerunSearch()
      {
      }

      public bool CanRerunSearch
      {
        get { return true; }
      }

      public event EventHandler CanRerunSearchChanged;
    }

    private Impl.FindResultsView Show()
    {
      return Show(new UsagesProvider(this), Grouping.NAMESPACES_TYPES);
    }

    private Impl.FindResultsView Show(UsagesProvider provider, Grouping grouping)
    {
      Impl.FindResultsView view = (Impl.FindResultsView) FindResultsViewManager.GetInstance(Solution).ShowResults(provider);
      view.MergeOccurences = false;
      view.Grouping = grouping;
      view.ExpandAll();
      Application.DoEvents();
      return view;
    }

    /// <summary>
    /// The view's rows, each with its level and whether it is open (the focused row's mark left out, and a usage's row,
    /// which has no rows below it, shown closed).
    /// </summary>
    private static string Rows(Impl.FindResultsView view)
    {
      return view.ToString().Replace("*", "").Replace("4(-)", "4(+)");
    }

    /// <summary>
    /// The user clicks the section's row, above the usages.
    /// </summary>
    private static void FocusSection(Impl.FindResultsView view)
    {
      foreach (DevExpress.XtraTreeList.Nodes.TreeListNode section in view.Panel.TreeList.Root.Children)
        view.Panel.TreeList.FocusedNode = section;
    }

    private static IEditor Editor
    {
      get { return MelbeTraShell.Instance.EditorManager.GetActiveEditor(); }
    }

    /// <summary>
    /// The view groups the usages by namespace and type, in the section the provider names; a usage's row is its line
    /// and column and the line's text.
    /// </summary>
    [Test]
    public void ShowUsages()
    {
      using (Impl.FindResultsView view = Show())
      {
        Assert.AreEqual("0(-)[]\n1(-)[Usages]\n2(-)[Geo (2 occurences)]\n3(-)[User (2 occurences)]\n4(+)[(7,22) return s.Area() + s.Area();]\n4(+)[(7,33) return s.Area() + s.Area();]\n" +
          "2(-)[Plane (1 occurence)]\n3(-)[Other (1 occurence)]\n4(+)[(7,22) return s.Area();]\n", Rows(view));
      }
    }

    /// <summary>
    /// CollapseAll closes the section's groups, also the one that holds the focused usage; ExpandAll opens them again.
    /// </summary>
    [Test]
    public void ExpandAndCollapseAll()
    {
      using (Impl.FindResultsView view = Show())
      {
        view.CollapseAll();
        StringAssert.StartsWith("0(-)[]\n1(-)[Usages]\n2(+)[Geo (2 occurences)]\n", Rows(view));
        StringAssert.Contains("\n2(+)[Plane (1 occurence)]\n", Rows(view));
        view.ExpandAll();
        StringAssert.StartsWith("0(-)[]\n1(-)[Usages]\n2(-)[Geo (2 occurences)]\n3(-)[User (2 occurences)]\n", Rows(view));
      }
    }

    /// <summary>
    /// The grouping combo names the grouping that the view's rows stand in.
    /// </summary>
    [Test]
    public void GroupingCombo()
    {
      using (Impl.FindResultsView view = Show(new UsagesProvider(this), Grouping.FILES))
        Assert.AreEqual("Files", ((ComboBox) HostUser.Member(view.Panel, "myGroupingCombo")).Text);
    }

    /// <summary>
    /// A usage whose member the compiler makes (Shape's implicit constructor) stands under its type, with no row for
    /// the member.
    /// </summary>
    [Test]
    public void SyntheticMemberHasNoRow()
    {
      UsagesProvider provider = new UsagesProvider(this);
      ITypeElement shape = PsiManager.GetInstance(Solution).GetDeclarationsCache(DeclarationsCacheScope.SolutionScope(Solution, false)).GetTypeElementByCLRName("Geo.Shape");
      provider.Member = ((IClass) shape).Constructors[0];
      using (Impl.FindResultsView view = Show(provider, Grouping.TYPES_MEMBERS))
      {
        StringAssert.StartsWith("0(-)[]\n1(-)[Usages]\n2(-)[Geo.Shape (3 occurences)]\n3(", Rows(view));
        StringAssert.DoesNotContain("\n4(", Rows(view));
      }
    }

    /// <summary>
    /// Ctrl+Enter on the usage the view focuses opens its file in the editor with the caret on the usage.
    /// </summary>
    [Test]
    public void GoToUsage()
    {
      using (Impl.FindResultsView view = Show())
      {
        FocusSection(view);
        view.GoToNextUsage();
        KeyEventArgs enter = new KeyEventArgs(Keys.Enter | Keys.Control);
        typeof (FindResultsViewPanel).GetMethod("MyTreeList_OnKeyDown", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(view.Panel, new object[] {view.Panel.TreeList, enter});
        Application.DoEvents();
        Assert.AreEqual(USER, Editor.Document.GetText());
        Assert.AreEqual(USER.IndexOf("Area()"), Editor.CaretModel.Offset);
      }
    }

    /// <summary>
    /// A usage that reads shows the icon of the panel's read filter.
    /// </summary>
    [Test]
    public void ReadUsageShowsTheReadIcon()
    {
      using (Impl.FindResultsView view = Show())
      {
        FocusSection(view);
        view.GoToNextUsage();
        CollectionAssert.Contains(((DevExpressTreeNode) view.Panel.TreeList.FocusedNode).Images, ResourceLoader.GetImage("read.gif", typeof (FindResultsViewManager).Assembly));
      }
    }

    /// <summary>
    /// The next and previous occurence commands walk the usages in the view's order, each in the editor.
    /// </summary>
    [Test]
    public void NextAndPreviousOccurence()
    {
      using (Impl.FindResultsView view = Show())
      {
        INavigateOccurenceProvider occurences = view.Panel;
        FocusSection(view);
        occurences.MoveToNextOccurence();
        occurences.MoveToNextOccurence();
        Assert.AreEqual(USER.LastIndexOf("Area()"), Editor.CaretModel.Offset);
        occurences.MoveToNextOccurence();
        Assert.AreEqual(OTHER, Editor.Document.GetText());
        Assert.AreEqual(OTHER.IndexOf("Area()"), Editor.CaretModel.Offset);
        occurences.MoveToPreviousOccurence();
        Assert.AreEqual(USER, Editor.Document.GetText());
        Assert.AreEqual(USER.LastIndexOf("Area()"), Editor.CaretModel.Offset);
      }
    }

    /// <summary>
    /// Export shows, over the host's main window, a dialog that holds the view's rows as indented text and saves them to the
    /// file named.
    /// </summary>
    [Test]
    public void ExportToText()
    {
      using (Impl.FindResultsView view = Show())
      {
        string text = null;
        string file = Path.Combine(Path.GetTempPath(), "usages-" + Guid.NewGuid() + ".txt");
        myUser.Answer(typeof (FindResultsViewPanel).Assembly.GetType("JetBrains.MelbeTra.FindResultsView.Impl.TextExportDialog"), delegate(Form dialog)
        {
          text = ((TextBox) HostUser.Member(dialog, "myPreviewArea")).Text;
          ((TextBox) HostUser.Member(dialog, "myFileNameTextbox")).Text = file;
          // The user clicks Save to File, then Close.
          ((Button) HostUser.Member(dialog, "mySaveToFileButton")).PerformClick();
          ((Button) HostUser.Member(dialog, "myCloseButton")).PerformClick();
        });
        view.Export();
        StringAssert.Contains("Usages", text);
        StringAssert.Contains("  Geo", text);
        StringAssert.Contains("(7,33) return s.Area() + s.Area();", text);
        Assert.AreEqual(text, File.ReadAllText(file));
        File.Delete(file);
      }
    }

    /// <summary>
    /// Browse picks the file in a save dialog; the export dialog stays open, and Save to File writes there.
    /// </summary>
    [Test]
    public void ExportToFileChosenWithBrowse()
    {
      using (Impl.FindResultsView view = Show())
      {
        string file = Path.Combine(Path.GetTempPath(), "usages-" + Guid.NewGuid() + ".txt");
        myUser.Answer(typeof (CommonDialog).GetNestedType("DialogForm", BindingFlags.NonPublic), delegate(Form dialog)
        {
          FileDialog fileDialog = (FileDialog) HostUser.Member(dialog, "owner");
          ((ComboBox) HostUser.Member(fileDialog, "fileNameComboBox")).Text = file;
          ((Button) HostUser.Member(fileDialog, "openSaveButton")).PerformClick();
        });
        myUser.Answer(typeof (FindResultsViewPanel).Assembly.GetType("JetBrains.MelbeTra.FindResultsView.Impl.TextExportDialog"), delegate(Form dialog)
        {
          ((Button) HostUser.Member(dialog, "myBrowseButton")).PerformClick();
          // The user clicks Save to File, then Close, if the dialog is still open.
          if (dialog.DialogResult != DialogResult.None)
            return;
          ((Button) HostUser.Member(dialog, "mySaveToFileButton")).PerformClick();
          ((Button) HostUser.Member(dialog, "myCloseButton")).PerformClick();
        });
        view.Export();
        Assert.IsTrue(File.Exists(file), "nothing saved to the file picked");
        StringAssert.Contains("(7,33) return s.Area() + s.Area();", File.ReadAllText(file));
        File.Delete(file);
      }
    }
  }
}
