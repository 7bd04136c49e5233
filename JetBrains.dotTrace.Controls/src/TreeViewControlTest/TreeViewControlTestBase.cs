/*
 * Base for tree-control tests. The constructor starts a test shell, opens TestSnapShot.jbprof,
 * wraps its root in a meta node and fills the signature cache, and every test of the fixture
 * instance shares this state. InitControl hosts each control in a shown form, which TearDown
 * closes.
 */
using System.Collections;
using System.IO;
using System.Windows.Forms;
using JetBrains.dotTrace.Components.FilterManagement;
using JetBrains.dotTrace.Controls.CalleeTree;
using JetBrains.dotTrace.SnapshotManagement;
using JetBrains.dotTrace.SnapShotTree;
using JetBrains.dotTrace.Utils;
using JetBrains.dotTrace.Utils.TestUtils;
using JetBrains.MelbeTra.Shell.Progress;
using NUnit.Framework;

namespace JetBrains.dotTrace.Controls.src.TreeViewControlTest
{
  public abstract class TreeViewControlTestBase : BaseTestWithGold
  {
    private ProfilerTestShell myShell;
    private SnapshotMetaNode myRootSnapShotNode;
    private AvaliableSignatures mySignatures;

    private readonly ArrayList myFormsContainer;


    public SnapshotMetaNode RootSnapShotNode
    {
      get { return myRootSnapShotNode; }
    }

    public AvaliableSignatures AvailableSignatures
    {
      get { return mySignatures; }
    }

    [TearDown]
    public void TearDown()
    {
      // Only visible forms are closed; the list is never emptied.
      foreach (Form form in myFormsContainer)
      {
        if (form.Visible)
          form.Close();
      }
    }

    public TreeViewControlTestBase()
    {
      myShell = new ProfilerTestShell(new string[0]);
      SnapshotManager.Instance.OpenSnapShot(Path.Combine(Utils.TestUtils.BaseTest.BaseTestPath, "TestSnapShot.jbprof"), true, NullProgressIndicator.INSTANCE);
      // The meta root wraps just the snapshot's root node.
      myRootSnapShotNode = new SnapshotMetaNode(new SnapShotNode[] { SnapshotManager.Instance.CurrentSnapshot.RootNode });
      mySignatures = new AvaliableSignatures(myRootSnapShotNode);
      // The cache is filled up front, before FindSignature enumerates the signatures.
      mySignatures.UpdateCache(NullProgressIndicator.INSTANCE);
      myFormsContainer = new ArrayList();
    }
    
    protected void InitControl(Control control)
    {
      Form form = new Form();
      form.Controls.Add( control );
      form.Show();
      // Forms are tracked so that TearDown can close them after each test.
      myFormsContainer.Add(form);
    }

    /// <summary>
    /// Matches on "Class.Function(Params)" without the namespace. When several signatures match,
    /// the last one wins, and the assertion fails when none do.
    /// </summary>
    protected FunctionSignature FindSignature(string function)
    {
      FunctionSignature foundSignature = null;
      foreach (FunctionSignature signature in mySignatures.Signatures)
      {
        if (signature.ClassName + "." + signature.FunctionName + "(" + signature.Parameters + ")" == function)
          foundSignature = signature;
      }
      Assert.IsNotNull(foundSignature);
      return foundSignature;
    }

    protected void FindByFindProvider(Controls.TreeViewWithFindModel.IFindProvider provider, FunctionSignature function)
    {
      provider.GetFindBySignatureTask(function).Invoke(NullProgressIndicator.INSTANCE);
    }
  }
}
