/*
 * NUnit fixtures for IfAndSplitAction: eight execute tests over test01.cs to test08.cs and four
 * availability tests over a_test01.cs to a_test04.cs. Each fixture overrides CreateContextAction
 * to wrap the given provider in a new IfAndSplitAction, and both return the ExtraPath
 * "IfAndSplit". Every test only names the file for the inherited DoTestOneFile.
 */
using NUnit.Framework;
using JetBrains.MelbeTra.ContextActions.CSharp;

namespace JetBrains.MelbeTra.ContextActions
{
  [TestFixture]
  public class IfAndSplitExecuteTest : ContextActionExecuteTestBase {
    protected override ICSharpContextAction CreateContextAction(ICSharpContextActionDataProvider provider) {
      return new IfAndSplitAction(provider);
    }

    /// <summary>
    /// Both fixtures use this ExtraPath, so execute and availability files are found under one
    /// name.
    /// </summary>
    protected override string ExtraPath { get { return "IfAndSplit"; } }

    [Test]
    public void Test_01() {
      DoTestOneFile("test01.cs");
    }

    [Test]
    public void Test_02() {
      DoTestOneFile("test02.cs");
    }

    [Test]
    public void Test_03() {
      DoTestOneFile("test03.cs");
    }

    [Test]
    public void Test_04() {
      DoTestOneFile("test04.cs");
    }

    [Test]
    public void Test_05() {
      DoTestOneFile("test05.cs");
    }

    [Test]
    public void Test_06() {
      DoTestOneFile("test06.cs");
    }

    [Test]
    public void Test_07() {
      DoTestOneFile("test07.cs");
    }

    [Test]
    public void Test_08() {
      DoTestOneFile("test08.cs");
    }
  }

  [TestFixture]
  public class IfAndSplitAvailabilityTest : ContextActionAvailabilityTestBase  {
    protected override ICSharpContextAction CreateContextAction(ICSharpContextActionDataProvider provider) {
      return new IfAndSplitAction(provider);
    }

    protected override string ExtraPath { get { return "IfAndSplit"; } }

    [Test]
    public void Test_01() {
      // The "a_" prefix keeps availability data apart from the testNN.cs execute files.
      DoTestOneFile("a_test01.cs");
    }

    [Test]
    public void Test_02() {
      DoTestOneFile("a_test02.cs");
    }

    [Test]
    public void Test_03() {
      DoTestOneFile("a_test03.cs");
    }

    [Test]
    public void Test_04() {
      DoTestOneFile("a_test04.cs");
    }
  }
}
