/*
 * Runs InvertIfAction on eighteen input files, test01.cs to test18.cs, through the inherited
 * execute harness, one file per test. The action comes from CreateContextAction and the files come
 * from the InvertIf folder.
 */
using JetBrains.MelbeTra.ContextActions.CSharp;
using NUnit.Framework;

namespace JetBrains.MelbeTra.ContextActions
{
  [TestFixture()]
	public class InvertIfExecuteTest : ContextActionExecuteTestBase
	{
    protected override ICSharpContextAction CreateContextAction(ICSharpContextActionDataProvider provider)
    {
      return new InvertIfAction(provider);
    }

    /// <summary>
    /// Shared with the availability and inversion fixtures, which tell their inputs apart by the a_
    /// and e_ prefixes.
    /// </summary>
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
		[Test()]
		public void Test_07()
    {

			// Test names and file numbers match one to one, so a failing Test_07 points straight
			// at test07.cs.
			DoTestOneFile("test07.cs");
		}
		[Test()]
		public void Test_08()
		{
			DoTestOneFile("test08.cs");
		}
		[Test()]
		public void Test_09()
		{
			DoTestOneFile("test09.cs");
		}
		[Test()]
		public void Test_10()
		{
			DoTestOneFile("test10.cs");
		}
		[Test()]
		public void Test_11()
		{
			DoTestOneFile("test11.cs");
		}
		[Test()]
		public void Test_12()
		{
			DoTestOneFile("test12.cs");
		}
    [Test()]
    public void Test_13()
    {
        DoTestOneFile("test13.cs");
    }
		[Test()]
		public void Test_14()
		{
			DoTestOneFile("test14.cs");
		}
		[Test()]
		public void Test_15()
		{
			DoTestOneFile("test15.cs");
		}
		[Test()]
		public void Test_16()
		{
			DoTestOneFile("test16.cs");
		}
		[Test()]
		public void Test_17()
		{
			DoTestOneFile("test17.cs");
		}
		[Test()]
		public void Test_18()
		{
			// Highest numbered case; inputs are picked by name alone, so each new input file needs
			// its own method like this one.
			DoTestOneFile("test18.cs");
		}
	}
}
