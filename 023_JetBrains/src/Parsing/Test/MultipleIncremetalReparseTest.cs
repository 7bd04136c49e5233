using System.Collections;
using JetBrains.MelbeTra.Actions;
using JetBrains.MelbeTra.CSharp;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Editor.Test;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.ProjectModel.Test;
using JetBrains.MelbeTra.TextControl;
using JetBrains.MelbeTra.Util;
using NUnit.Framework;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Impl;

namespace JetBrains.MelbeTra.Parsing.Test
{
  [TestFixture]
  public class MultipleIncremetalReparseTest : BaseTestWithEditor
  {
    protected override string LocalTestDataPath
    {
      get { return @"parsing\csharp\reparse2"; }
    }

    /// <summary>
    /// Recurses into every child, which visits each node in the tree.
    /// </summary>
    private void OpenChameleons(ITreeNode node)
    {
      for (ITreeNode child = node.FirstChild; child != null; child = child.NextSibling)
      {
        OpenChameleons(child);
      }
    }

    /// <summary>
    /// Turns bare file names into full test names under this fixture's data folder before running
    /// them together.
    /// </summary>
    private void DoTest(string[] testDataFiles)
    {
      ArrayList testNames = new ArrayList();
      foreach (string testDataFile in testDataFiles)
      {
        testNames.Add(GetFullTestName(testDataFile));
      }
      DoTest(LocalTestDataPath, (string[])testNames.ToArray(typeof(string)));
    }

    [Test]
    public void testReparser01() { DoTest(new string[] { "test01.cs" }); }
  }
}
