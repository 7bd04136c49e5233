/*
 * NUnit availability fixture for ImplementAbstractMemberAction: four tests, each passing one
 * "a_"-prefixed file name under the ExtraPath "ImplementAbstractMember" to the inherited
 * DoTestOneFile.
 */
using NUnit.Framework;
using JetBrains.MelbeTra.ContextActions.CSharp;

namespace JetBrains.MelbeTra.ContextActions
{
  [TestFixture]
  public class ImplementAbstractMemberAvailabilityTest : ContextActionAvailabilityTestBase  {
    protected override ICSharpContextAction CreateContextAction(ICSharpContextActionDataProvider provider) {
      return new ImplementAbstractMemberAction(provider);
    }

    protected override string ExtraPath { get { return "ImplementAbstractMember"; } }

    [Test]
    public void Test_01() {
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
