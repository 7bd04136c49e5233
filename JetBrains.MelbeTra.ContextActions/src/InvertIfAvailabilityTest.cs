/*
 * Checks where InvertIfAction is offered, using the single input a_test01.cs from the InvertIf
 * folder and the inherited availability harness, which creates the action through
 * CreateContextAction.
 */
using JetBrains.MelbeTra.ContextActions.CSharp;
using NUnit.Framework;

namespace JetBrains.MelbeTra.ContextActions
{
	[TestFixture()]
	public class InvertIfAvailabilityTest : ContextActionAvailabilityTestBase
	{
		protected override ICSharpContextAction CreateContextAction(ICSharpContextActionDataProvider provider)
		{
			return new InvertIfAction(provider);
		}

    protected override string ExtraPath
    {
      get
      {
        return "InvertIf";
      }
    }

    [Test()]
		public void Test_01()
		{
			DoTestOneFile("a_test01.cs");
		}
	}
}
