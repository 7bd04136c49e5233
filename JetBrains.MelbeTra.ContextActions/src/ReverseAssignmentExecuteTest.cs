/*
 * Runs ReverseAssignmentAction on test01.cs from the ReverseAssignment folder through the
 * inherited execute harness. Selection-based runs of the same action use the s_-prefixed inputs
 * instead.
 */
using JetBrains.MelbeTra.ContextActions.CSharp;
using NUnit.Framework;

namespace JetBrains.MelbeTra.ContextActions
{
	[TestFixture()]
	public class ReverseAssignmentExecuteTest : ContextActionExecuteTestBase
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
			DoTestOneFile("test01.cs");
		}
	}
}
