/*
 * Checks where ImplementEventAction is offered: each NUnit test passes one input file name to the
 * inherited availability harness, which gets the action from CreateContextAction and reads data
 * from the ImplementEvent folder.
 */
using JetBrains.MelbeTra.ContextActions.CSharp;
using NUnit.Framework;

namespace JetBrains.MelbeTra.ContextActions
{
	[TestFixture()]
	public class ImplementEventAvailabilityTest : ContextActionAvailabilityTestBase
	{
		protected override ICSharpContextAction CreateContextAction(ICSharpContextActionDataProvider provider)
		{
			return new ImplementEventAction(provider);
		}

    protected override string ExtraPath
    {
      get
      {
        return "ImplementEvent";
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
