using System.Collections;
using System.Windows.Forms;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.IDE.Search.FindResults;
using JetBrains.MelbeTra.UI;
using Microsoft.Office.Core;
using NUnit.Framework;
using MelbeTraShell = JetBrains.MelbeTra.Shell.Shell;

namespace JetBrains.MelbeTra.Tests
{
  /// <summary>
  /// The find commands, run by the host on a document open in its editor: the find results window
  /// holds what the search found, the editor marks usages and errors. They change no file, so the
  /// tests share one host.
  /// </summary>
  [TestFixture, Apartment(System.Threading.ApartmentState.STA)]
  public class FindTest
  {
    private const string SHAPES = NavigationTest.SHAPES;
    private const string USE = NavigationTest.USE;
    private const string BROKEN = NavigationTest.BROKEN;

    private AddInHost myHost;
    private HostUser myUser;

    [OneTimeSetUp]
    public void SetUp()
    {
      myHost = new AddInHost("Shapes.cs", SHAPES, "Use.cs", USE, "Broken.cs", BROKEN);
      myUser = new HostUser();
    }

    [OneTimeTearDown]
    public void TearDown()
    {
      myUser.Dispose();
      myHost.Dispose();
    }

    /// <summary>
    /// No window came up that the test did not expect (such as a message that nothing was found).
    /// </summary>
    [TearDown]
    public void NoWindowWasCancelled()
    {
      ArrayList cancelled = new ArrayList(myUser.Cancelled);
      myUser.Cancelled.Clear();
      CollectionAssert.IsEmpty(cancelled);
    }

    /// <summary>
    /// The occurrences in the current find results window, as file and (line,column).
    /// </summary>
    private static ArrayList Occurrences()
    {
      ArrayList found = new ArrayList();
      IFindResultWindow window = UIManager.Instance.FindWindowsManager.CurrentWindow;
      foreach (Control control in window.Control.Controls)
        if (control is TreeView)
          AddOccurrences(((TreeView) control).Nodes, found);
      return found;
    }

    private static void AddOccurrences(TreeNodeCollection nodes, ArrayList found)
    {
      foreach (TreeNode node in nodes)
      {
        IOccurenceNode occurrence = node.Tag as IOccurenceNode;
        if (occurrence != null)
          found.Add(System.IO.Path.GetFileName(occurrence.Location) + ":" + occurrence.Coords);
        AddOccurrences(node.Nodes, found);
      }
    }

    private static string At(string file, string text, string before)
    {
      int offset = text.IndexOf(before);
      int line = text.Substring(0, offset).Split('\n').Length - 1;
      return file + ":" + new DocumentCoords(line, offset - text.LastIndexOf('\n', offset - 1) - 1);
    }

    private static IEditor ActiveEditor
    {
      get { return MelbeTraShell.Instance.EditorManager.GetActiveEditor(); }
    }

    private string CaretPlace
    {
      get { return System.IO.Path.GetFileName(ActiveEditor.Document.ProjectItem.Location) + ":" + ActiveEditor.CaretModel.GetOffset(); }
    }

    private static ArrayList Highlighted(HighlightInfoType type)
    {
      ArrayList ranges = new ArrayList();
      foreach (IRangeHighlighter highlighter in ActiveEditor.HighlightModel.GetAllHighlighters())
        if (highlighter.HighlightInfoType == type && !ranges.Contains(highlighter.Range.StartOffset))
          ranges.Add(highlighter.Range.StartOffset);
      ranges.Sort();
      return ranges;
    }

    /// <summary>
    /// The window lists the two calls of the method; MoveNext, run in the editor, walks the
    /// searched method and its usages, MovePrev goes back.
    /// </summary>
    [Test]
    public void FindUsagesListsTheUsagesAndMoveNextWalksThem()
    {
      myHost.Open("Shapes.cs", "Area();");
      Assert.IsTrue(myHost.Exec("FindUsages"));
      Assert.IsTrue(HostUser.Find(typeof (VisualStudio.ToolWindowFrame)).Visible);
      CollectionAssert.AreEquivalent(new string[] {At("Shapes.cs", SHAPES, "Area() * 2"), At("Use.cs", USE, "Area")}, Occurrences());

      string[] stops = {"Shapes.cs:" + SHAPES.IndexOf("Area"), "Shapes.cs:" + SHAPES.IndexOf("Area() * 2"), "Use.cs:" + USE.IndexOf("Area")};
      myHost.Open("Shapes.cs", "Area();");
      foreach (string stop in stops)
      {
        ActiveEditor.Activate();
        Assert.IsTrue(myHost.Exec("MoveNext"));
        Assert.AreEqual(stop, CaretPlace);
      }
      ActiveEditor.Activate();
      Assert.IsTrue(myHost.Exec("MovePrev"));
      Assert.AreEqual(stops[1], CaretPlace);
    }

    /// <summary>
    /// The dialog offers what to find and where: the usages alone (no overriding methods), in the
    /// current file, leave out the other file's usage.
    /// </summary>
    [Test]
    public void AdvancedFindUsagesSearchesTheScopeChosenInTheDialog()
    {
      myHost.Open("Shapes.cs", "Area();");
      myUser.Answer(typeof (global::MelbeTra.FindMethodDialog), delegate(Form dialog)
      {
        ((CheckBox) dialog.Controls.Find("checkBoxFindUsages", true)[0]).Checked = true;
        ((CheckBox) dialog.Controls.Find("checkBoxFindInheritors", true)[0]).Checked = false;
        ComboBox scope = (ComboBox) dialog.Controls.Find("comboBoxSearchScope", true)[0];
        scope.SelectedIndex = scope.Items.IndexOf("Current file");
        ((Button) dialog.Controls.Find("buttonFind", true)[0]).PerformClick();
      });
      Assert.IsTrue(myHost.Exec("AdvancedFindUsages"));
      CollectionAssert.AreEqual(new string[] {At("Shapes.cs", SHAPES, "Area() * 2")}, Occurrences());
    }

    /// <summary>
    /// A right click in the results opens their context menu (FindResults), which offers Find
    /// Usages and Close Find Results; closing every window hides the tool window, which
    /// ShowFindResults shows again.
    /// </summary>
    [Test]
    public void FindResultsMenuCloseFindResultsAndShowFindResults()
    {
      myHost.Open("Use.cs", "Shape shape");
      Assert.IsTrue(myHost.Exec("FindUsages"));
      IFindResultWindow window = UIManager.Instance.FindWindowsManager.CurrentWindow;
      Assert.IsNotNull(window);
      CommandBar menu = ((CommandBars) myHost.Dte.CommandBars)["MelbeTra Find Results"];
      menu.LastPopupX = -1;
      foreach (Control control in window.Control.Controls)
        if (control is TreeView)
          typeof (Control).GetMethod("OnMouseUp", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(control, new object[] {new MouseEventArgs(MouseButtons.Right, 1, 5, 5, 0)});
      Assert.AreEqual(Control.MousePosition.X, menu.LastPopupX);
      ArrayList captions = new ArrayList();
      foreach (CommandBarControl item in menu.Controls)
        captions.Add(item.Caption);
      CollectionAssert.AreEqual(new string[] {"Find Usages", "Close Find Results"}, captions);

      Assert.IsTrue(myHost.Exec("CloseFindResults"));
      Assert.AreNotSame(window, UIManager.Instance.FindWindowsManager.CurrentWindow);
      for (int i = 0; i < 5 && UIManager.Instance.FindWindowsManager.CurrentWindow != null; i++)
        myHost.Exec("CloseFindResults");
      Assert.IsNull(UIManager.Instance.FindWindowsManager.CurrentWindow);
      Assert.IsNull(HostUser.Find(typeof (VisualStudio.ToolWindowFrame)));
      Assert.IsTrue(myHost.Exec("ShowFindResults"));
      Assert.IsNotNull(HostUser.Find(typeof (VisualStudio.ToolWindowFrame)));
    }

    /// <summary>
    /// Close in a results tab's context menu closes that tab's window; once the last is closed, the
    /// tool window hides.
    /// </summary>
    [Test]
    public void FindResultsTabMenuCloseClosesTheWindows()
    {
      myHost.Open("Shapes.cs", "Area();");
      Assert.IsTrue(myHost.Exec("FindUsages"));
      IFindWindowsManager manager = UIManager.Instance.FindWindowsManager;
      MenuItem close = (MenuItem) HostUser.Member(manager, "closeTabMenuItem");
      for (int i = 0; i < 5 && manager.CurrentWindow != null; i++)
        close.PerformClick();
      Assert.IsNull(manager.CurrentWindow);
      Assert.IsNull(HostUser.Find(typeof (VisualStudio.ToolWindowFrame)));
    }

    /// <summary>
    /// The variable is marked where it is written (its declaration) and where it is read.
    /// </summary>
    [Test]
    public void HighlightUsagesMarksTheReadsAndWritesInTheEditor()
    {
      myHost.Open("Use.cs", "label =");
      Assert.IsTrue(myHost.Exec("HighlightUsages"));
      CollectionAssert.AreEqual(new int[] {USE.IndexOf("label =")}, Highlighted(HighlightInfoType.Write));
      CollectionAssert.AreEqual(new int[] {USE.IndexOf("label.Length")}, Highlighted(HighlightInfoType.Read));
    }

    /// <summary>
    /// The highlighter marks the broken file's errors; the command turns highlighting off (the
    /// marks go) and on again.
    /// </summary>
    [Test]
    public void ErrorHighlightingTurnsTheMarkedErrorsOffAndOn()
    {
      int[] errors = {BROKEN.IndexOf("Missing"), BROKEN.IndexOf("Unknown")};
      myHost.Open("Broken.cs", "Go");
      AddInHost.WaitFor(delegate { return Highlighted(HighlightInfoType.ERROR).Count == 2; });
      CollectionAssert.AreEqual(errors, Highlighted(HighlightInfoType.ERROR));

      Assert.IsTrue(myHost.Exec("ErrorHighlighting"));
      AddInHost.WaitFor(delegate { return Highlighted(HighlightInfoType.ERROR).Count == 0; });
      CollectionAssert.IsEmpty(Highlighted(HighlightInfoType.ERROR));

      Assert.IsTrue(myHost.Exec("ErrorHighlighting"));
      AddInHost.WaitFor(delegate { return Highlighted(HighlightInfoType.ERROR).Count == 2; });
      CollectionAssert.AreEqual(errors, Highlighted(HighlightInfoType.ERROR));
    }
  }
}
