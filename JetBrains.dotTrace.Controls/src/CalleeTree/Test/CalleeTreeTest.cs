/*
 * Gold-file tests for the callee tree control, built over the test snapshot root and shown in a
 * form. One test writes the tree as text under three filter settings. The other runs
 * find-by-signature and writes each marked node with its parent. Both compare the output with gold
 * files under the fixture's relative path.
 */
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using JetBrains.dotTrace.Components.FilterManagement;
using JetBrains.dotTrace.Controls.CalleeTree;
using JetBrains.dotTrace.Controls.TreeViewWithFindModel;
using JetBrains.dotTrace.Controls.src.TreeViewControlTest;
using JetBrains.MelbeTra.UI.AbstractTreeBuilder.DevExpressTree;
using JetBrains.UI.RichText;
using NUnit.Framework;
using Utils.TreeHelper;

namespace JetBrains.dotTrace.Controls.CalleeTree.Test
{
  [TestFixture]
  public class CalleeTreeTest : TreeViewControlTestBase
  {
    protected override string RelativeTestPath
    {
      get
      {
        return "golds/Controls/CalleeTree";
      }
    }

    [Test]
    public void CalleeTreeSimpleTest()
    {
      // Invariant culture keeps percentages and millisecond values formatted exactly as in the
      // gold file.
      Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
      CalleeTreeViewControl control = new CalleeTreeViewControl(RootSnapShotNode);
      InitControl(control);
      StreamWriter writer = new StreamWriter(TempFileName);
      {
        TreeTextWriter textWriter = new TreeTextWriterWithLexOrder(writer);
        // Each Write follows a different temporary filter, so the output holds three renderings
        // separated by "<end of data>".
        FilterManager.Instance.SetTemporaryFilter(new string[] {}, new string[] {});
        textWriter.Write(control, 10);
        writer.Write("<end of data>");
        FilterManager.Instance.SetTemporaryFilter(new string[] { }, new string[] { "JetBrains.*", "System.*" });
        textWriter.Write(control, 10);
        writer.Write("<end of data>");
        FilterManager.Instance.SetTemporaryFilter(new string[] {"JetBrains.Profiler.*" }, new string[] {"*"});
        textWriter.Write(control, 10);
      }
      writer.Close();
      CheckResult();
    }

    [Test]
    public void CalleeTreeFindingTest()
    {
      Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
      CalleeTreeViewControl control = new CalleeTreeViewControl(RootSnapShotNode);
      InitControl(control);
      StreamWriter writer = new StreamWriter(TempFileName);
      {
        FilterManager.Instance.SetTemporaryFilter(new string[] {}, new string[] {});
        FindFunction(control, writer, "SSNode.get_Children()");
        // The second search runs under a different temporary filter, so the marked nodes reflect
        // that filter's tree.
        FilterManager.Instance.SetTemporaryFilter(new string[] { }, new string[] { "System.*"});
        FindFunction(control, writer, "IntPtr.op_Explicit(int64)");
      }
      writer.Close();
      CheckResult();
    }

    /// <summary>
    /// Resolves the signature from its "Class.Function(Params)" text, runs the find task, then
    /// writes the label of each marked node and of its parent.
    /// </summary>
    private void FindFunction(CalleeTreeViewControl control, StreamWriter stream, string funname)
    {
      Controls.TreeViewWithFindModel.IFindProvider provider = (IFindProvider) control.GetData(DataConstants.FIND_BY_SIGNATURE_PROVIDER);
      FindByFindProvider(provider, FindSignature(funname));
      CalleeTreePresenter calleeTreePresenter = (CalleeTreePresenter)control.DevExpressTreePresenter;
      // Output order follows the enumeration of the presenter's live marked-node set.
      foreach (DataStructures.HashSet.Entry entry in calleeTreePresenter.GetExistedMarkedNodes())
      {
        DevExpressTreeNode devExpressTreeNode = (DevExpressTreeNode) entry.Key;
        stream.WriteLine(devExpressTreeNode.RichText.Text);
        stream.WriteLine(devExpressTreeNode.Parent.RichText.Text);
      }
    }
  }
}
