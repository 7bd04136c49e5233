using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using JetBrains.MelbeTra.ActionManagement;
using JetBrains.MelbeTra.Actions;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Tests;
using JetBrains.MelbeTra.WindowManagement;
using NUnit.Framework;
using MelbeTraShell = JetBrains.MelbeTra.Shell.Shell;

namespace JetBrains.MelbeTra.StackTraceExplorer.Tests
{
  /// <summary>
  /// The newer stack trace explorer in the add-in, behind the licence check as tests/JetBrains.MelbeTra.Tests
  /// tries the add-in's commands: the host has a solution open, the shell loads the newer assemblies of the
  /// add-in's list, and the tool is opened through its host command ActivateTool.StackTraceExplorer.
  /// </summary>
  [TestFixture, Apartment(System.Threading.ApartmentState.STA)]
  public class StackTraceExplorerTest
  {
    private const string ITEM = "namespace Shop\n{\n  public class Item\n  {\n    public int Price(int count)\n    {\n      return count * 2;\n    }\n  }\n}\n";
    private const string BASKET = "namespace Shop\n{\n  public class Basket\n  {\n    private Item myItem = new Item();\n\n    public int Total()\n    {\n      return myItem.Price(3);\n    }\n  }\n}\n";

    /// <summary>
    /// The tool is hidden until its command shows it; Ctrl+V in it shows the clipboard's trace with a link
    /// on each frame whose class and file are in the solution (not on Other.cs); a click on the second link
    /// opens Basket.cs at line 9.
    /// </summary>
    [Test]
    public void PastedTraceLinksTheFramesToTheirLines()
    {
      using (AddInHost host = new AddInHost("Item.cs", ITEM, "Basket.cs", BASKET))
      {
        MelbeTraShell.Instance.LoadAssemblies(typeof (ActionManager).Assembly, typeof (TabControl.TabControlX).Assembly,
          typeof (WindowManager).Assembly, typeof (StackTraceExplorerDescriptor).Assembly);
        // The add-in's action manager makes the newer actions host commands at the shell's start, after the loading.
        object actionManager = MelbeTraShell.Instance.GetComponent(typeof (IActionManager));
        actionManager.GetType().GetMethod("JoinNewerActions", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(actionManager, null);

        // The add-in loads its list at its start, before a solution opens: the solution is opened again.
        string solution = host.Dte.Solution.FullName;
        host.Dte.Solution.Close(false);
        host.Dte.Solution.Open(solution);
        Control explorer = ((ToolContent) WindowManagerBase.Instance.FindToolItem(StackTraceExplorerDescriptor.ID).Tool).Control;
        Assert.IsFalse(explorer.Visible, "hidden until shown");
        Assert.IsTrue(host.Exec("ActivateTool.StackTraceExplorer"));
        Assert.IsTrue(explorer.Visible);

        string trace = "System.Exception: out of stock\r\n   at Shop.Item.Price(Int32 count) in c:\\src\\Item.cs:line 7\r\n" +
          "   at Shop.Basket.Total() in c:\\src\\Basket.cs:line 9\r\n   at Shop.Other.Run() in c:\\src\\Other.cs:line 3\r\n";
        Clipboard.SetText(trace);
        typeof (Control).GetMethod("OnKeyDown", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(explorer, new object[] {new KeyEventArgs(Keys.Control | Keys.V)});
        LinkLabel page = (LinkLabel) explorer.Controls[0];
        Assert.AreEqual(trace, page.Text);
        Assert.AreEqual(2, page.Links.Count);
        Assert.AreEqual("c:\\src\\Item.cs:line 7", page.Text.Substring(page.Links[0].Start, page.Links[0].Length));
        Assert.AreEqual("c:\\src\\Basket.cs:line 9", page.Text.Substring(page.Links[1].Start, page.Links[1].Length));
        HostUser.Screenshot();

        typeof (LinkLabel).GetMethod("OnLinkClicked", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(page, new object[] {new LinkLabelLinkClickedEventArgs(page.Links[1])});
        IEditor editor = MelbeTraShell.Instance.EditorManager.GetActiveEditor();
        Assert.AreEqual(host.PathOf("Basket.cs"), editor.Document.ProjectItem.Location);
        Assert.AreEqual(BASKET.IndexOf("      return myItem"), editor.CaretModel.GetOffset());
      }
    }

    /// <summary>
    /// A line of the message whose first word only starts with "at" is no frame, and the frames after it
    /// are still found.
    /// </summary>
    [Test]
    public void FramesAfterAWordStartingWithAtAreFound()
    {
      string trace = "System.Exception: out of stock\r\nattempted twice\r\n   at Shop.Item.Price(Int32 count) in c:\\src\\Item.cs:line 7\r\n";
      Type parser = typeof (StackTraceExplorerDescriptor).Assembly.GetType("MelbeTra.StackTraceParser");
      Array lines = (Array) parser.GetMethod("Execute").Invoke(Activator.CreateInstance(parser, new object[] {trace}), null);
      Assert.AreEqual(1, lines.Length);
    }
  }
}
