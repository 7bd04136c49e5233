/*
 * Checks where MergePartialDeclarationsAction is offered, using the inherited availability harness
 * and reading from the MergePartialDeclarations folder.
 */
using JetBrains.MelbeTra.ContextActions.CSharp;
using NUnit.Framework;

namespace JetBrains.MelbeTra.ContextActions
{
	[TestFixture()]
	public class MergePartialDeclarationsAvailabilityTest : ContextActionAvailabilityTestBase
  {
    protected override ICSharpContextAction CreateContextAction(ICSharpContextActionDataProvider provider)
    {
      return new MergePartialDeclarationsAction(provider);
    }

    protected override string ExtraPath
    {
      get
      {
        return "MergePartialDeclarations";
      }
    }

    [Test()]
    public void Test01()
    {
      DoTestOneFile("a_test01.cs");
    }
    [Test()]
    public void Test02()
    {
      // The second name is passed as an additional file, so this case spans two inputs,
      // a_test02.1.cs and a_test02.2.cs.
      DoTestOneFile("a_test02.1.cs", "a_test02.2.cs");
    }
    [Test()]
    public void Test03()
    {
      DoTestOneFile("a_test03.1.cs", "a_test03.2.cs");
    }
	}
}
