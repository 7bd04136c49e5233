/*
 * Writes a snapshot of two threads to a temporary file, opens it through SnapshotManager and shows
 * it on a root page of a tab page manager in a form, then drives the profiler's views and checks
 * the rows they show. SetUp builds a fresh shell, form and root page for each test, and TearDown
 * takes the shared status bar and source preview out of the form before disposing it, then
 * releases the shell and deletes the file. Tests switch views through a page's view list
 * (ShowView), open pages of one function with OpenFunction, and run actions by updating the named
 * context menu from a data context of a control and clicking an item (InMenu). Trees are read back
 * as indented text rows, after waiting for children that load in the background.
 */
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using JetBrains.dotTrace.Components;
using JetBrains.dotTrace.Controls.CalleeTree;
using JetBrains.dotTrace.Controls.CallersTree;
using JetBrains.dotTrace.Controls.PageManager;
using JetBrains.dotTrace.Controls.PlainView;
using JetBrains.dotTrace.Controls.SignatureSelector;
using JetBrains.dotTrace.Controls.TreeViewWithFindModel;
using JetBrains.dotTrace.HotSpots;
using JetBrains.dotTrace.SnapshotManagement;
using JetBrains.dotTrace.SnapShotTree;
using JetBrains.dotTrace.Utils.TestUtils;
using JetBrains.MelbeTra.ActionManagement;
using JetBrains.MelbeTra.Shell.Progress;
using JetBrains.MelbeTra.TabControl;
using JetBrains.MelbeTra.UI.AbstractTreeBuilder.DevExpressTree;
using NUnit.Framework;
using Utils.TreeHelper;
using static JetBrains.dotTrace.SnapShotTree.Tests.SnapshotWriter;
using MelbeTraShell = JetBrains.MelbeTra.Shell.Shell;
using DevExpressTreeControl = JetBrains.dotTrace.Utils.DevExpressHelper.DevExpressTreeControl;

namespace JetBrains.dotTrace.Controls.Tests
{
  /// <summary>
  /// A snapshot of two threads opened through SnapshotManager and shown in the tab page manager, as the profiler
  /// shows it, in the profiler's test shell with the views' actions loaded. Menus are used as a user would: the
  /// menu the right-clicked control names, updated from the control's data context, an item clicked.
  /// </summary>
  [TestFixture, Apartment(ApartmentState.STA)]
  public class ProfilerViewsTest
  {
    /// <summary>
    /// The temporary snapshot file, written in SetUp and deleted in TearDown.
    /// </summary>
    private string myPath;
    private Form myForm;
    private TabPageManagerControl myManager;
    /// <summary>
    /// The page of the whole snapshot: Function looks up names among its signatures, and
    /// OpenFunction searches under its meta node.
    /// </summary>
    private RootTabPageControl myRootPage;

    /// <summary>
    /// Thread 1: Main (1 call, 10 s) calls Worker.Run (2 calls, 6 s), which calls Util.Helper (4 calls, 2 s), and
    /// Helper (1 call, 1 s). Thread 2: Run (1 call, 4 s) calls Helper (2 calls, 1 s). 14 s in all.
    /// </summary>
    private static byte[][] TwoThreads()
    {
      // SetUp passes these arrays to Write, which puts them in the file. Every time, share and
      // call count expected below follows from the numbers given in the summary above.
      return new[]
        {
          Header(1, "System.Void Demo.App::Main(System.String[])", "System.Int32 Demo.App+Worker::Run()", "System.Void Demo.Util::Helper()"),
          Thread(1, w => { Node(w, 1, 0, 1); Node(w, 1, 10000, 2, 1); Node(w, 2, 6000, 1, 2); Node(w, 4, 2000, 0, 3); Node(w, 1, 1000, 0, 3); }),
          Thread(2, w => { Node(w, 1, 0, 1); Node(w, 1, 4000, 1, 2); Node(w, 2, 1000, 0, 3); }),
          End()
        };
    }

    [SetUp]
    public void SetUp()
    {
      // Percentages are checked as text such as "71.43 %", so the culture is fixed to get a '.'
      // decimal separator on any machine.
      System.Threading.Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
      myPath = Path.GetTempFileName();
      Write(myPath, TwoThreads());
      // Startup and LoadAssemblies below act on this shell through MelbeTraShell.Instance.
      new ProfilerTestShell(new string[0]);
      MelbeTraShell.Instance.Startup();
      // These are the assemblies whose actions and menus the tests call by id through
      // ActionManager.
      MelbeTraShell.Instance.LoadAssemblies(typeof (ActionManager).Assembly, typeof (TabControlX).Assembly, typeof (TabPageManagerControl).Assembly);
      // The root page is built after this, so the open has to succeed first. The last test shows
      // that a failed open returns null.
      Assert.IsNotNull(SnapshotManager.Instance.OpenSnapShot(myPath, true, NullProgressIndicator.INSTANCE));
      myForm = new Form();
      myForm.Size = new Size(1000, 600);
      myManager = new TabPageManagerControl();
      myManager.Dock = DockStyle.Fill;
      myForm.Controls.Add(myManager);
      // The profiler's single status bar is placed in the form so the find test can read its text.
      // TearDown takes it out again.
      myForm.Controls.Add(MainFormContainer.Instance.StatusBar);
      myForm.Show();
      myRootPage = new RootTabPageControl(null);
      myRootPage.CaptionText = "Snapshot";
      myManager.TabPages.Add(myRootPage);
      // Pumping messages lets the form lay out and the root page build its first view before tests
      // read SelectedControl.
      Application.DoEvents();
    }

    [TearDown]
    public void TearDown()
    {
      // The status bar and the source preview are the profiler's one each; they outlive the form.
      myForm.Controls.Remove(MainFormContainer.Instance.StatusBar);
      // The shared controls are removed before Dispose so that disposing the form, which disposes
      // its children, leaves them usable for the next test.
      myManager.Controls.Remove(SourcePreview.SourcePreviewComponent.Instance.SourcePreviewControl);
      myManager.Controls.Remove(SourcePreview.SourcePreviewComponent.Instance.SourcePreviewLabeledSplitter);
      myForm.Dispose();
      MelbeTraShell.Release();
      File.Delete(myPath);
    }

    /// <summary>
    /// A page with the calls of one function, merged, as the profiler opens it from a node.
    /// </summary>
    private TabPageControl OpenFunction(string name)
    {
      // Finds the function by its short name and merges the topmost nodes with that signature into
      // one meta node. For "Helper" these are the three leaves: under Run and under Main in thread
      // 1, and under Run in thread 2.
      FunctionSignature function = Function(name);
      TabPageControl page = new TabPageControl(new SnapshotMetaNode(SnapshotManager.Instance.SSNodeHelper.GetRootestNodesBySignatureInSubTree(function, myRootPage.RootSNAPSHOTMetaNode)), myRootPage.ValidAvaliableSignaturesOfPage);
      page.CaptionText = name;
      myManager.TabPages.Add(page);
      Application.DoEvents();
      return page;
    }

    private FunctionSignature Function(string name)
    {
      // Compares FunctionName exactly. The first match wins, and null is returned when no name
      // matches.
      foreach (FunctionSignature function in myRootPage.ValidAvaliableSignaturesOfPage.Signatures)
        if (function.FunctionName == name)
          return function;
      return null;
    }

    /// <summary>
    /// The view of the page picked by the user from its view list.
    /// </summary>
    private static Control ShowView(TabPageControlBase page, string link)
    {
      // Acts as a click on the view list: a LinkLabel whose trimmed text is the link sets its
      // parent list's SelectedObject to the label's Tag. If no label matches, the page keeps its
      // current view.
      foreach (Control control in page.Controls)
        foreach (Control child in control.Controls)
          if (child is LinkLabel && child.Text.Trim() == link)
            ((ObjectsListView.ObjectsListViewControl) control).SelectedObject = child.Tag;
      Application.DoEvents();
      // The page's selected control is the view shown after the pick.
      return page.SelectedControl;
    }

    /// <summary>
    /// The rows of a tree, every node opened (nodes worked out in the background waited for), indented two spaces a
    /// level.
    /// </summary>
    private static List<string> Rows(DevExpressTreeControl tree)
    {
      List<string> rows = new List<string>();
      // A null indent means the node gets no row of its own. A hidden root is skipped this way,
      // and its children start at no indent.
      AddRows(rows, (DevExpressTreeNode) tree.Root, tree.RootNodeVisible ? "" : null);
      return rows;
    }

    private static void AddRows(List<string> rows, DevExpressTreeNode node, string indent)
    {
      if (indent != null)
        rows.Add(indent + node.RichText.Text);
      // Expanding a node starts the loading of its children.
      node.Expanded = true;
      // While the only child is the "Loading..." placeholder, sleeps 20 ms and pumps messages.
      // After 100 rounds, about two seconds, it reads whatever children are there.
      for (int i = 0; i < 100 && node.Children.Count == 1 && ((DevExpressTreeNode) new ArrayList(node.Children)[0]).RichText.Text == "Loading..."; i++)
      {
        System.Threading.Thread.Sleep(20);
        Application.DoEvents();
      }
      // Iterates over a copy, so the collection may change while child nodes are expanded.
      foreach (DevExpressTreeNode child in new ArrayList(node.Children))
        AddRows(rows, child, indent == null ? "" : indent + "  ");
    }

    /// <summary>
    /// Right-clicks the control, clicks the item of the menu.
    /// </summary>
    private static void ChooseFromMenu(Control control, string menuId, string item)
    {
      // Fails the test, with the item name as message, when the item is missing or disabled.
      Assert.IsTrue(InMenu(control, menuId, item, true), item);
    }

    private static bool IsEnabled(Control control, string menuId, string item)
    {
      return InMenu(control, menuId, item, false);
    }

    /// <summary>
    /// Whether the item of the menu the control shows on a right click is enabled; it is clicked if so and asked for.
    /// </summary>
    private static bool InMenu(Control control, string menuId, string item, bool click)
    {
      // The menu is updated from a data context of this control, so Enabled reflects the control's
      // focused node and data.
      IDataContext context = new DataContextImpl(control, new DataRuleCollection());
      IActionContextMenu menu = ActionManager.Instance.ActionBarManager.CreateActionContextMenu(menuId);
      menu.Update(context);
      bool enabled = false;
      // Every enabled item with the text is clicked, not just the first. Each item is taken to be
      // a ToolStripMenuItem.
      foreach (ToolStripMenuItem menuItem in ((ContextMenuStrip) menu.Control).Items)
        if (menuItem.Text == item && menuItem.Enabled)
        {
          enabled = true;
          if (click)
            menuItem.PerformClick();
        }
      // Each call builds its own menu and disposes it. DoEvents then lets the effects of a clicked
      // action land before the caller checks them.
      menu.Dispose();
      Application.DoEvents();
      return enabled;
    }

    [Test]
    public void CallTreeShowsEachThreadsCallsWithTheirTimesAndShares()
    {
      // The root page opens on the per-thread call tree. Shares are of the 14000 ms total, not of
      // the parent: Run's 6000 / 14000 = 42.86 %, and Helper's 2000 / 14000 = 14.29 %.
      CalleeTreeViewControl byThread = (CalleeTreeViewControl) myRootPage.SelectedControl;

      Assert.AreEqual(new[]
        {
          "71.43 %   Thread #1 (App.Main)  -  10000 ms",
          "  71.43 %   Main  -  10000 ms  -  1 call  -  Demo.App.Main(String[])",
          "    42.86 %   Run  -  6000 ms  -  2 calls  -  Demo.App.Worker.Run()",
          "      14.29 %   Helper  -  2000 ms  -  4 calls  -  Demo.Util.Helper()",
          "    7.14 %   Helper  -  1000 ms  -  1 call  -  Demo.Util.Helper()",
          "28.57 %   Thread #2 (App.Worker.Run)  -  4000 ms",
          "  28.57 %   Run  -  4000 ms  -  1 call  -  Demo.App.Worker.Run()",
          "    7.14 %   Helper  -  1000 ms  -  2 calls  -  Demo.Util.Helper()"
        }, Rows(byThread.DevExpressTreeControl));
      // All Threads puts both threads under one root, so its root row is the whole 14000 ms at 100
      // %.
      CalleeTreeViewControl allThreads = (CalleeTreeViewControl) ShowView(myRootPage, "All Threads");
      Assert.AreEqual("100.00 %   All Threads  -  14000 ms", Rows(allThreads.DevExpressTreeControl)[0]);
    }

    [Test]
    public void BackTracesShowWhoCallsAFunctionAndWhatShareOfItsTimeEachPathHas()
    {
      TabPageControl helper = OpenFunction("Helper");
      // The root is Helper's 2000 + 1000 + 1000 = 4000 ms and 4 + 1 + 2 = 7 calls. The Run path
      // adds thread 1's 2000 ms and thread 2's 1000 ms: 3000 of 4000 = 75.00 %, with 6 calls.
      CallersTreeViewControl backTraces = (CallersTreeViewControl) ShowView(helper, "Back Traces");

      Assert.AreEqual(new[]
        {
          "Helper  -  4000 ms -  7 calls  -  Demo.Util.Helper()",
          "  75.00 %   Run  -   3000 of 4000 ms  -  6 calls of 7  -  Demo.App.Worker.Run()",
          "    50.00 %   Main  -   2000 of 4000 ms  -  4 calls of 7  -  Demo.App.Main(String[])",
          "      50.00 %   Thread #1  -   2000 of 4000 ms  -  4 calls of 7",
          "    25.00 %   Thread #2  -   1000 of 4000 ms  -  2 calls of 7",
          "  25.00 %   Main  -   1000 of 4000 ms  -  1 call of 7  -  Demo.App.Main(String[])",
          "    25.00 %   Thread #1  -   1000 of 4000 ms  -  1 call of 7"
        }, Rows(backTraces.DevExpressTreeControl));
    }

    [Test]
    public void BackTracesExportedAsTextKeepEachPathsShareTimeAndCalls()
    {
      CallersTreeViewControl backTraces = (CallersTreeViewControl) ShowView(OpenFunction("Helper"), "Back Traces");
      StringWriter text = new StringWriter();
      // The text writer's second argument is 2 here. Only the first two lines are checked.
      new TreeTextWriter(text).Write((ITextTree) backTraces.GetData(DataConstants.TEXT_TREE), 2);
      string[] lines = text.ToString().Split(new[] {text.NewLine}, System.StringSplitOptions.None);

      // The exported line has "ms  -  7" with two spaces, where the tree row above has "ms -  7",
      // and the share is followed by a single space.
      Assert.AreEqual("Helper  -  4000 ms  -  7 calls  -  Demo.Util.Helper()", lines[0]);
      StringAssert.StartsWith("  75.00 % Run  -   3000 of 4000 ms", lines[1]);
      StringAssert.EndsWith("  -  6 calls of 7  -  Demo.App.Worker.Run()", lines[1]);
    }

    [Test]
    public void PlainListShowsEachFunctionsTimeOwnTimeAndCalls()
    {
      PlainViewControl plain = (PlainViewControl) ShowView(myRootPage, "Plain View");

      // Reads each node's InfoContainer, whose times are in seconds here (10 for Main's 10000 ms).
      List<string> rows = new List<string>();
      foreach (DevExpressTreeNode node in plain.DevExpressTreeControl.Nodes)
      {
        InfoContainer function = (InfoContainer) node.Data;
        rows.Add(node.RichText.Text + " " + function.myTotalTime + " " + function.myOwnTime + " " + function.myCalls + " " + function.myRecCalls);
      }
      // Sorted so the comparison does not rest on the order of the view. Run's own time is 7 = (6
      // − 2) + (4 − 1), and Main's is 3 = 10 − 6 − 1.
      rows.Sort();
      Assert.AreEqual(new[] {"Demo.App.Main(String[]) 10 3 1 0", "Demo.App.Worker.Run() 10 7 3 0", "Demo.Util.Helper() 4 4 7 0"}, rows);
    }

    [Test]
    public void HotSpotsListTheFunctionsWithTheMostOwnTime()
    {
      HotSpotsViewControl hotSpots = (HotSpotsViewControl) ShowView(myRootPage, "Hot Spots");

      // Own times 7, 4 and 3 s of 14 give 50.00, 28.57 and 21.43 %. Only top-level rows, which
      // have no leading space, are kept, and the first three are compared.
      Assert.AreEqual(new[]
        {
          "50.00 %   Run  -   7000 ms -  3 calls  -  Demo.App.Worker.Run()",
          "28.57 %   Helper  -   4000 ms -  7 calls  -  Demo.Util.Helper()",
          "21.43 %   Main  -   3000 ms -  1 call  -  Demo.App.Main(String[])"
        }, Rows(hotSpots.DevExpressTreeControl).FindAll(delegate(string row) { return !row.StartsWith(" "); }).GetRange(0, 3));
    }

    [Test]
    public void CollapseCalleesFoldsAFunctionsCalleesIntoItsOwnTimeAndUnCollapseCalleesUnfoldsThem()
    {
      PlainViewControl plain = (PlainViewControl) ShowView(myRootPage, "Plain View");
      DevExpressTreeControl functions = plain.DevExpressTreeControl;
      // The node is focused and then the control, so the menu's data context sees Run as the
      // chosen function.
      functions.FocusNode(NodeOf(functions, "Demo.App.Worker.Run()"));
      functions.Focus();
      Application.DoEvents();
      Assert.IsFalse(IsEnabled(functions, "PlainViewControlContextMenu", "Uncollapse Callees"), "Run is not collapsed yet");

      // Collapsing adds Helper's 2 s under Run in thread 1 and 1 s in thread 2 to Run's own time:
      // 7 + 3 = 10.
      ChooseFromMenu(functions, "PlainViewControlContextMenu", "Collapse Callees");

      Assert.AreEqual(10f, Info(functions, "Demo.App.Worker.Run()").myOwnTime, "Helper's time under Run is Run's own");
      // Only Main's direct call of Helper is left: 1 s and 1 call.
      Assert.AreEqual(1f, Info(functions, "Demo.Util.Helper()").myTotalTime, "only Main's call of Helper is left");
      Assert.AreEqual(1, Info(functions, "Demo.Util.Helper()").myCalls);
      Assert.IsFalse(IsEnabled(functions, "PlainViewControlContextMenu", "Collapse Callees"));

      ChooseFromMenu(functions, "PlainViewControlContextMenu", "Uncollapse Callees");

      // Uncollapsing brings back the numbers from before the collapse.
      Assert.AreEqual(7f, Info(functions, "Demo.App.Worker.Run()").myOwnTime);
      Assert.AreEqual(4f, Info(functions, "Demo.Util.Helper()").myTotalTime);
    }

    private static DevExpressTreeNode NodeOf(DevExpressTreeControl tree, string text)
    {
      // Searches only the top-level nodes. It returns null when no text matches, and Info then
      // fails on that null.
      foreach (DevExpressTreeNode node in tree.Nodes)
        if (node.RichText.Text == text)
          return node;
      return null;
    }

    private static InfoContainer Info(DevExpressTreeControl tree, string text)
    {
      return (InfoContainer) NodeOf(tree, text).Data;
    }

    [Test]
    public void FindSignatureFormFindsAFunctionByPartOfItsNameWhichTheCallTreeMarksUntilTheHighlightingIsRemoved()
    {
      FindSignatureForm form = new FindSignatureForm(myRootPage.ValidAvaliableSignaturesOfPage);
      form.Show();
      TextBox text = FindTextBox(form);
      // "elp" matches only Helper among Main, Run and Helper. Enter is sent straight to the form's
      // handler.
      text.Text = "elp";
      Application.DoEvents();
      form.OnKeyDown(text, new KeyEventArgs(Keys.Enter));

      Assert.AreEqual(DialogResult.OK, form.DialogResult);
      Assert.AreEqual("Void Demo.Util.Helper()", form.Result.ToString());

      CalleeTreeViewControl calls = (CalleeTreeViewControl) myRootPage.SelectedControl;
      // The find is run through the provider that the call tree view hands out as its data, as the
      // action would run it.
      IFindProvider provider = (IFindProvider) calls.GetData(DataConstants.FIND_BY_SIGNATURE_PROVIDER);
      provider.GetFindBySignatureTask(form.Result).Invoke(NullProgressIndicator.INSTANCE);

      // In the per-thread tree, Helper appears under Run and under Main in thread 1, and under Run
      // in thread 2.
      Assert.AreEqual(3, calls.GetMarkedNodeContainer().GetMarkedNodes().Count, "Helper is called on three paths");
      Assert.AreEqual("14.29 %   Helper  -  2000 ms  -  4 calls  -  Demo.Util.Helper()", ((DevExpressTreeNode) calls.DevExpressTreeControl.FocusedNode).RichText.Text, "the first path is gone to");
      // The status text is refreshed before it is read.
      MainFormContainer.Instance.StatusBar.UpdateStatus();
      StringAssert.StartsWith("3 call paths for function \"Util.Helper\" found.", MainFormContainer.Instance.StatusBar.Text);

      ChooseFromMenu(calls.DevExpressTreeControl, "ViewControlsContextMenu", "Remove Highlighting");

      Assert.AreEqual(0, calls.GetMarkedNodeContainer().GetMarkedNodes().Count);
      // With no marks left, the menu item is disabled.
      Assert.IsFalse(IsEnabled(calls.DevExpressTreeControl, "ViewControlsContextMenu", "Remove Highlighting"));
    }

    private static TextBox FindTextBox(Control control)
    {
      foreach (Control child in control.Controls)
      {
        // Depth-first: returns the first TextBox found, at any depth.
        TextBox text = child as TextBox ?? FindTextBox(child);
        if (text != null)
          return text;
      }
      return null;
    }

    [Test]
    public void SubTreesOpenInTabsOfTheirOwnWhichTheTabMenuCloses()
    {
      OpenFunction("Helper");
      OpenFunction("Run");
      OpenFunction("Main");
      Assert.AreEqual("Snapshot Helper Run Main", Captions());

      // The tab menu is opened on a page's caption control, so the menu acts on that page.
      ChooseFromMenu(Caption("Run"), "TabMenu", "Close");
      Assert.AreEqual("Snapshot Helper Main", Captions());

      ChooseFromMenu(Caption("Main"), "TabMenu", "Close All but This");
      // The snapshot's root page stays, and the page the menu was opened on becomes the active
      // one.
      Assert.AreEqual("Snapshot Main", Captions(), "the snapshot's own page is never closed");
      Assert.AreEqual("Main", myManager.ActiveTabPage.CaptionText);

      OpenFunction("Run");
      ChooseFromMenu(Caption("Run"), "TabMenu", "Close All");
      Assert.AreEqual("Snapshot", Captions());
    }

    private string Captions()
    {
      List<string> captions = new List<string>();
      for (int i = 0; i < myManager.TabPages.Count; i++)
        captions.Add(myManager.TabPages[i].CaptionText);
      return string.Join(" ", captions.ToArray());
    }

    private Control Caption(string text)
    {
      // Returns the caption control of the first page with that caption, or null when there is
      // none.
      for (int i = 0; i < myManager.TabPages.Count; i++)
        if (myManager.TabPages[i].CaptionText == text)
          return myManager.TabPages[i].TabCaption.Control;
      return null;
    }

    [Test]
    public void CallTreeExportedAsTextAndAsXmlReadsBack()
    {
      CalleeTreeViewControl calls = (CalleeTreeViewControl) ShowView(myRootPage, "All Threads");
      StringWriter text = new StringWriter();
      // The text tree is written with 3 and stops at three levels. Helper under Run, one level
      // deeper, is missing from the text but is still in the XML written with 10.
      new TreeTextWriter(text).Write((ITextTree) calls.GetData(DataConstants.TEXT_TREE), 3);
      StringWriter xml = new StringWriter();
      new TreeXMLWriter(xml).Write((IXMLTree) calls.GetData(DataConstants.XML_TREE), 10);

      Assert.AreEqual(new[]
        {
          "100.00 %   All Threads  -  14000 ms",
          "  71.43 %   Main  -  10000 ms  -  1 call  -  Demo.App.Main(String[])",
          "    42.86 %   Run  -  6000 ms  -  2 calls  -  Demo.App.Worker.Run()",
          "    7.14 %   Helper  -  1000 ms  -  1 call  -  Demo.Util.Helper()",
          "  28.57 %   Run  -  4000 ms  -  1 call  -  Demo.App.Worker.Run()",
          "    7.14 %   Helper  -  1000 ms  -  2 calls  -  Demo.Util.Helper()"
        }, text.ToString().TrimEnd().Split(new[] {text.NewLine}, System.StringSplitOptions.None));
      XmlDocument doc = new XmlDocument();
      doc.LoadXml(xml.ToString());
      XmlElement run = (XmlElement) doc.SelectSingleNode("/calltree[@name='All Threads']/calltree[@name='Demo.App.Main(String[])']/calltree[@name='Demo.App.Worker.Run()']");
      Assert.AreEqual("6000", run.GetAttribute("time"));
      Assert.AreEqual("2", run.GetAttribute("calls"));
      Assert.AreEqual("4", ((XmlElement) run.SelectSingleNode("calltree[@name='Demo.Util.Helper()']")).GetAttribute("calls"));
      // Seven elements: the All Threads root and six calls. Separate thread elements do not appear
      // in the merged tree.
      Assert.AreEqual(7, doc.SelectNodes("//calltree").Count, "the threads merged and six calls");
    }

    [Test]
    public void AFileOfAnotherFormatIsRefusedWithTheReadersMessage()
    {
      string other = Path.GetTempFileName();
      // A file whose bytes the snapshot reader does not recognize.
      File.WriteAllBytes(other, new byte[] {(byte) 'X', (byte) 'Y', (byte) 'Z', (byte) 'W', 0, 0, 0, 0});
      object current = SnapshotManager.Instance.CurrentSnapshot;
      List<string> shown = new List<string>();
      // A Windows Forms timer runs on this thread while OpenSnapShot shows its modal message box.
      // Each tick records and closes every open form other than the test's form, so the open call
      // can return.
      using (System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer())
      {
        timer.Interval = 200;
        timer.Tick += delegate
        {
          foreach (Form form in new ArrayList(Application.OpenForms))
            if (form != myForm)
            {
              // Mono's message box keeps its text in a field of its own.
              System.Reflection.FieldInfo text = form.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
              // A null value concatenates as an empty string, so without the field only the form's
              // caption and ": " are recorded.
              shown.Add(form.Text + ": " + (text == null ? null : text.GetValue(form)));
              form.Close();
            }
        };
        timer.Start();
        // A refused file gives null instead of a snapshot.
        Assert.IsNull(SnapshotManager.Instance.OpenSnapShot(other, true, NullProgressIndicator.INSTANCE));
      }
      File.Delete(other);

      Assert.AreEqual(new[] {"Cannot open snapshot: File format was not recognized"}, shown);
      // The refused open leaves the current snapshot as it was.
      Assert.AreSame(current, SnapshotManager.Instance.CurrentSnapshot, "the snapshot shown stays the current one");
    }
  }
}
