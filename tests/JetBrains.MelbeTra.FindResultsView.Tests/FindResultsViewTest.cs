using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using JetBrains.MelbeTra.ActionManagement;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.FindResultsView.Impl;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Tests;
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
            items.Add(new TextualFindResultsViewItem(projectFile, new TextRange(offset, offset + 4), true, false));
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
      Impl.FindResultsView view = (Impl.FindResultsView) FindResultsViewManager.GetInstance(Solution).ShowResults(new UsagesProvider(this));
      view.MergeOccurences = false;
      view.Grouping = Grouping.NAMESPACES_TYPES;
      view.ExpandAll();
      Application.DoEvents();
      return view;
    }

    private static IEditor Editor
    {
      get { return MelbeTraShell.Instance.EditorManager.GetActiveEditor(); }
    }

    [Test]
    public void ShowUsages()
    {
      using (Impl.FindResultsView view = Show())
      {
        Console.WriteLine(view.ToString());
      }
    }

    [Test]
    public void ExpandAndCollapseAll()
    {
      using (Impl.FindResultsView view = Show())
      {
        view.CollapseAll();
        Console.WriteLine(view.ToString());
        view.ExpandAll();
        Console.WriteLine(view.ToString());
      }
    }

    [Test]
    public void GoToUsage()
    {
      using (Impl.FindResultsView view = Show())
      {
        view.GoToNextUsage();
        KeyEventArgs enter = new KeyEventArgs(Keys.Enter | Keys.Control);
        typeof (FindResultsViewPanel).GetMethod("MyTreeList_OnKeyDown", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(view.Panel, new object[] {view.Panel.TreeList, enter});
        Application.DoEvents();
        Console.WriteLine(Editor.Document.GetText().Substring(Editor.CaretModel.Offset));
      }
    }

    [Test]
    public void NextAndPreviousOccurence()
    {
      using (Impl.FindResultsView view = Show())
      {
        INavigateOccurenceProvider occurences = view.Panel;
        occurences.MoveToNextOccurence();
        occurences.MoveToNextOccurence();
        Console.WriteLine(Editor.CaretModel.Offset);
        occurences.MoveToPreviousOccurence();
        Console.WriteLine(Editor.CaretModel.Offset);
      }
    }

    [Test]
    public void ExportToText()
    {
      using (Impl.FindResultsView view = Show())
      {
        Type dialogType = typeof (FindResultsViewPanel).Assembly.GetType("JetBrains.MelbeTra.FindResultsView.Impl.TextExportDialog");
        Form dialog = (Form) Activator.CreateInstance(dialogType, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null,
          new object[] {HostUser.Member(view, "myStructure"), HostUser.Member(view, "myProvider"), new ItemPresentationContext(view.Grouping)}, null);
        Console.WriteLine(((TextBox) HostUser.Member(dialog, "myPreviewArea")).Text);
        dialog.Dispose();
      }
    }
  }
}
