/*
 * NUnit fixtures for IfToTernaryAction: six execute tests over test01.cs to test06.cs and two
 * availability tests over a_test01.cs and a_test02.cs. Both fixtures construct the action from the
 * provider supplied by their base classes and use the ExtraPath "IfToTernary". Each test passes
 * one file name to DoTestOneFile.
 */
using NUnit.Framework;
using JetBrains.MelbeTra.ContextActions.CSharp;

namespace JetBrains.MelbeTra.ContextActions
{
  [TestFixture]
  public class IfToTernaryExecuteTest : ContextActionExecuteTestBase {
    protected override ICSharpContextAction CreateContextAction(ICSharpContextActionDataProvider provider) {
      return new IfToTernaryAction(provider);
    }

    protected override string ExtraPath { get { return "IfToTernary"; } }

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
  }

  [TestFixture]
  public class IfToTernaryAvailabilityTest : ContextActionAvailabilityTestBase  {
    protected override ICSharpContextAction CreateContextAction(ICSharpContextActionDataProvider provider) {
      return new IfToTernaryAction(provider);
    }

    /// <summary>
    /// Same ExtraPath as the execute fixture, so both fixtures share one name for their data files.
    /// </summary>
    protected override string ExtraPath { get { return "IfToTernary"; } }

    [Test]
    public void Test_01() {
      DoTestOneFile("a_test01.cs");
    }

    [Test]
    public void Test_02() {
      DoTestOneFile("a_test02.cs");
    }
  }
}
