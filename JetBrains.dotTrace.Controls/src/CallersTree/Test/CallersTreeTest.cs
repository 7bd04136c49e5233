/*
 * NUnit tests that build a callers tree for IntPtr.op_Explicit(int64) in the test snapshot, write
 * its text to a temporary file and check it with CheckResult against data under the golds path.
 * The second test runs finds instead and writes the text of each marked node and its parent.
 */
using System;
using System.Globalization;
using System.Threading;
using NUnit.Framework;
using System.IO;
using JetBrains.dotTrace.Components.FilterManagement;
using JetBrains.dotTrace.Controls.TreeViewWithFindModel;
using JetBrains.dotTrace.SnapShotTree;
using JetBrains.dotTrace.SnapshotManagement;
using JetBrains.MelbeTra.UI.AbstractTreeBuilder.DevExpressTree;

namespace JetBrains.dotTrace.Controls.CallersTree.Test
{
  [TestFixture]
  // MelbeTra disable once InconsistentNaming
  public class CallersTreeTest : src.TreeViewControlTest.TreeViewControlTestBase
  {
    protected override string RelativeTestPath => @"golds/Controls/CallersTree";

    [Test]
    public void CallersTreeSimpleTest()
    {
      // Invariant culture keeps number and percent formatting the same on every machine, so the
      // written text can match.
      Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
      FilterManager.Instance.SetTemporaryFilter(new string[0],new string[0]);
      // The rootest nodes for the signature in the subtree become the inner nodes of the meta node
      // handed to the control.
      var ss = SnapshotManager.Instance.SSNodeHelper.GetRootestNodesBySignatureInSubTree(FindSignature("IntPtr.op_Explicit(int64)"),RootSnapShotNode);
      CallersTreeViewControl control = new CallersTreeViewControl(new SnapshotMetaNode(ss));
      StreamWriter stream = new StreamWriter(TempFileName);
      global::Utils.TreeHelper.TreeTextWriter writer = new global::Utils.TreeHelper.TreeTextWriterWithLexOrder(stream);
      writer.Write(control,10);
      stream.Close();
      CheckResult();
    }

    [Test]
    [Ignore("Unstable results in case run single test and group tests")]
    public void CallersTreeFindingTest()
    {
      Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
      FilterManager.Instance.SetTemporaryFilter(new string[0],new string[0]);
      var ss = SnapshotManager.Instance.SSNodeHelper.GetRootestNodesBySignatureInSubTree(FindSignature("IntPtr.op_Explicit(int64)"),RootSnapShotNode);
      CallersTreeViewControl control = new CallersTreeViewControl(new SnapshotMetaNode(ss));
      InitControl(control);
      StreamWriter stream = new StreamWriter(TempFileName);
      FindFunction(control,stream,"OpenSnapShotFileTask.Execute()");
      FindFunction(control,stream,"IntPtr.op_Explicit(int64)");
      stream.Close();
      CheckResult();
    }

    /// <summary>
    /// Runs a find by signature through the control's find provider. Then, for each node the
    /// presenter marked, it writes that node's text followed by its parent's text.
    /// </summary>
    private void FindFunction(CallersTreeViewControl control,StreamWriter stream,string funname)
    {
      IFindProvider provider = (IFindProvider) control.GetData(DataConstants.FIND_BY_SIGNATURE_PROVIDER);
      FindByFindProvider(provider,FindSignature(funname));
      CallersTreePresenter presenter = (CallersTreePresenter) control.DevExpressTreePresenter;
      foreach (JetBrains.DataStructures.HashSet.Entry pair in presenter.GetExistedMarkedNodes())
      {
        var node = (DevExpressTreeNode) pair.Key;
        stream.WriteLine(node.RichText.Text);
        stream.WriteLine(((DevExpressTreeNode) node.Parent).RichText.Text);
      }
    }
  }
}
