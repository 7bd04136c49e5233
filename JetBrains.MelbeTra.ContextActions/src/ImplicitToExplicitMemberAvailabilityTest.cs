/*
 * Checks where ImplicitToExplicitMemberAction is offered: each test hands one a_-prefixed input
 * file to the inherited availability harness, which builds the action through CreateContextAction
 * and reads from the ImplicitToExplicitMember folder.
 */
using JetBrains.MelbeTra.ContextActions.CSharp;
using NUnit.Framework;

namespace JetBrains.MelbeTra.ContextActions
{
	[TestFixture()]
	public class ImplicitToExplicitMemberAvailabilityTest : ContextActionAvailabilityTestBase
	{
		protected override ICSharpContextAction CreateContextAction(ICSharpContextActionDataProvider provider)
		{
			return new ImplicitToExplicitMemberAction(provider);
		}

    protected override string ExtraPath
    {
      get
      {
        return "ImplicitToExplicitMember";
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
	}
}
