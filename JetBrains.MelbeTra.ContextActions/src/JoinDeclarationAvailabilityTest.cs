/*
 * Checks where JoinDeclarationAction is offered, one a_-prefixed input file per test. The
 * inherited availability harness builds the action through CreateContextAction and reads from the
 * JoinDeclaration folder.
 */
using JetBrains.MelbeTra.ContextActions.CSharp;
using NUnit.Framework;

namespace JetBrains.MelbeTra.ContextActions
{
	[TestFixture()]
	public class JoinDeclarationAvailabilityTest : ContextActionAvailabilityTestBase
	{
		protected override ICSharpContextAction CreateContextAction(ICSharpContextActionDataProvider provider)
		{
			return new JoinDeclarationAction(provider);
		}

    protected override string ExtraPath
    {
      get
      {
        return "JoinDeclaration";
      }
    }

    [Test()]
		public void Test_01()
		{
			DoTestOneFile("a_test01.cs");
		}
		[Test()]
		public void Test_02()
		{
			DoTestOneFile("a_test02.cs");
		}
		[Test()]
		public void Test_03()
		{
			DoTestOneFile("a_test03.cs");
		}
		[Test()]
		public void Test_04()
		{
			DoTestOneFile("a_test04.cs");
		}
		[Test()]
		public void Test_05()
		{
			// Last of five cases, numbered to match their input files a_test01.cs to a_test05.cs.
			DoTestOneFile("a_test05.cs");
		}
	}
}
