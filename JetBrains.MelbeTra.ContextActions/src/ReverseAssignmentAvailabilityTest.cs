/*
 * Checks where ReverseAssignmentAction is offered, on a_test01.cs and a_test02.cs, through the
 * inherited availability harness. The data comes from the ReverseAssignment folder, which the
 * caret and selection execute fixtures also use.
 */
using JetBrains.MelbeTra.ContextActions.CSharp;
using NUnit.Framework;

namespace JetBrains.MelbeTra.ContextActions
{
	[TestFixture()]
	public class ReverseAssignmentAvailabilityTest : ContextActionAvailabilityTestBase
	{
		protected override ICSharpContextAction CreateContextAction(ICSharpContextActionDataProvider provider)
		{
			return new ReverseAssignmentAction(provider);
		}

    protected override string ExtraPath
    {
      get
      {
        return "ReverseAssignment";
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
