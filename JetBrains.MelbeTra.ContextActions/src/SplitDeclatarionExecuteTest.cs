/*
 * Runs SplitDeclarationAction on five input files through the inherited execute harness, one file
 * per test. The action comes from CreateContextAction and the inputs from the SplitDeclaration
 * folder.
 */
using JetBrains.MelbeTra.ContextActions.CSharp;
using NUnit.Framework;

namespace JetBrains.MelbeTra.ContextActions
{
	[TestFixture()]
	public class SplitDeclatarionExecuteTest : ContextActionExecuteTestBase
	{
		protected override ICSharpContextAction CreateContextAction(ICSharpContextActionDataProvider provider)
		{
			return new SplitDeclarationAction(provider);
		}

    protected override string ExtraPath
    {
      get
      {
        return "SplitDeclaration";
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
			// Last case; test numbers match file numbers, so a failing test names its input
			// directly.
			DoTestOneFile("test05.cs");
		}

	}
}
