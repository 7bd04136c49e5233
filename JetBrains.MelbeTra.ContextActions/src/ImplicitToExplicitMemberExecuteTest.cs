/*
 * Runs ImplicitToExplicitMemberAction on five input files through the inherited execute harness,
 * one file per test. The action comes from CreateContextAction and the files come from the
 * ImplicitToExplicitMember folder named by ExtraPath.
 */
using JetBrains.MelbeTra.ContextActions.CSharp;
using NUnit.Framework;

namespace JetBrains.MelbeTra.ContextActions
{
	[TestFixture()]
	public class ImplicitToExplicitMemberExecuteTest : ContextActionExecuteTestBase
	{
		protected override ICSharpContextAction CreateContextAction(ICSharpContextActionDataProvider provider)
		{
			return new ImplicitToExplicitMemberAction(provider);
		}

    /// <summary>
    /// Shared with the availability fixture, whose inputs carry an a_ prefix.
    /// </summary>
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
			DoTestOneFile("test01.cs");
		}
		[Test()]
		public void Test_02()
		{
			DoTestOneFile("test02.cs");
		}
		[Test()]
		public void Test_03()
		{
			DoTestOneFile("test03.cs");
		}
		[Test()]
		public void Test_04()
		{
			DoTestOneFile("test04.cs");
		}
		[Test()]
		public void Test_05()
		{
			DoTestOneFile("test05.cs");
		}
	}
}
