/*
 * Runs JoinDeclarationAction on six input files through the inherited execute harness, one file
 * per test. The action comes from CreateContextAction and the data from the JoinDeclaration
 * folder.
 */
using JetBrains.MelbeTra.ContextActions.CSharp;
using NUnit.Framework;

namespace JetBrains.MelbeTra.ContextActions
{
	[TestFixture()]
	public class JoinDeclarationExecuteTest : ContextActionExecuteTestBase
	{
		protected override ICSharpContextAction CreateContextAction(ICSharpContextActionDataProvider provider)
		{
			return new JoinDeclarationAction(provider);
		}

    /// <summary>
    /// Shared with the availability fixture; its inputs use an a_ prefix, while these use plain
    /// testNN names.
    /// </summary>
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
		[Test()]
		public void Test_06()
		{
			DoTestOneFile("test06.cs");
		}
	}
}
