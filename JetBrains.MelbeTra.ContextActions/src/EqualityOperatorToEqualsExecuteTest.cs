/*
 * NUnit fixtures for EqualityOperatorToEqualsAction: one executes the action on five data files,
 * and the other checks its availability on one file. Both construct the action from the provider
 * passed in by their base classes and share the ExtraPath "EqualityOperatorToEquals". Each test
 * only names a file for the inherited DoTestOneFile.
 */
using NUnit.Framework;
using JetBrains.MelbeTra.ContextActions.CSharp;

namespace JetBrains.MelbeTra.ContextActions
{
  [TestFixture]
  public class EqualityOperatorToEqualsExecuteTest : ContextActionExecuteTestBase  {
    protected override ICSharpContextAction CreateContextAction(ICSharpContextActionDataProvider provider) {
      return new EqualityOperatorToEqualsAction(provider);
    }

    protected override string ExtraPath { get { return "EqualityOperatorToEquals"; } }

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
  }

  [TestFixture]
  public class EqualityOperatorToEqualsAvailabilityTest : ContextActionAvailabilityTestBase  {
    protected override ICSharpContextAction CreateContextAction(ICSharpContextActionDataProvider provider) {
      return new EqualityOperatorToEqualsAction(provider);
    }

    protected override string ExtraPath { get { return "EqualityOperatorToEquals"; } }

    [Test]
    public void Test_01() {
      // The "a_" prefix marks availability data, as opposed to the execute files testNN.cs.
      DoTestOneFile("a_test01.cs");
    }
  }

}
