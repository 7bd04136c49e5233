/*
 * Runs ReverseAssignmentAction through the inherited selection execute harness rather than the
 * plain execute one. It uses two s_-prefixed input files from the ReverseAssignment folder, which
 * the other ReverseAssignment fixtures share.
 */
using JetBrains.MelbeTra.ContextActions.CSharp;
using NUnit.Framework;

namespace JetBrains.MelbeTra.ContextActions
{
	[TestFixture()]
	public class ReverseAssignmentSelectionExecuteTest : ContextActionSelectionExecuteTestBase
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
      DoTestOneFile("s_test01.cs");
    }
    [Test()]
    public void Test_02()
    {
      DoTestOneFile("s_test02.cs");
    }

	}
}
