using System.Threading;
using JetBrains.dotTrace.Controls.TreeViewWithFindModel.TestFixture;
using JetBrains.dotTrace.SnapShotTree;
using JetBrains.MelbeTra.Shell.Progress;
using NUnit.Framework;

namespace JetBrains.dotTrace.Controls.Tests
{
  /// <summary>
  /// The first commit's fixture of the find model (a tree of numbers: "9765" is under "976", under "97", under the
  /// root "9"), which needs no data files: its FindTest runs as written, and a find is checked here.
  /// </summary>
  [TestFixture, Apartment(ApartmentState.STA)]
  public class FindModelTest : TreeControlTest
  {
    [OneTimeTearDown]
    public void CloseForm()
    {
      Dispose();
    }

    [Test]
    public void FindOpensThePathToTheNodeMarksItAndGoesToIt()
    {
      Show();
      new FindProvider(this).GetFindBySignatureTask(new FunctionSignature("", "", "9765", "", 0, false)).Invoke(NullProgressIndicator.INSTANCE);

      Assert.AreEqual("9765", DevExpressTreeControl.FocusedNode.Tag);
      Assert.AreEqual(1, GetMarkedNodeContainer().GetMarkedNodes().Count);
      Assert.IsTrue(DevExpressTreeControl.FocusedNode.ParentNode.Expanded);
    }
  }
}
