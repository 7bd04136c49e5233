/*
 * NUnit fixtures for ExplicitToImplicitMemberAction. The availability fixture comes first, with
 * four tests over "a_"-prefixed files, and it is followed by six execute tests over testNN.cs
 * files. Both fixtures create the action from the provider given by their base classes and share
 * one ExtraPath. Each test method supplies only the file name for DoTestOneFile.
 */
using NUnit.Framework;
using JetBrains.MelbeTra.ContextActions.CSharp;

namespace JetBrains.MelbeTra.ContextActions
{
  [TestFixture]
  public class ExplicitToImplicitMemberAvailabilityTest : ContextActionAvailabilityTestBase  {
    protected override ICSharpContextAction CreateContextAction(ICSharpContextActionDataProvider provider) {
      return new ExplicitToImplicitMemberAction(provider);
    }

    /// <summary>
    /// Also returned by the execute fixture below, so both fixtures read files under the same
    /// ExtraPath.
    /// </summary>
    protected override string ExtraPath { get { return "ExplicitToImplicitMember"; } }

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
      // Reads the same data file as Test_03.
      DoTestOneFile("a_test03.cs");
    }
  }

  [TestFixture]
  public class ExplicitToImplicitMemberExecuteTest : ContextActionExecuteTestBase  {
    protected override ICSharpContextAction CreateContextAction(ICSharpContextActionDataProvider provider) {
      return new ExplicitToImplicitMemberAction(provider);
    }

    protected override string ExtraPath { get { return "ExplicitToImplicitMember"; } }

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
}
