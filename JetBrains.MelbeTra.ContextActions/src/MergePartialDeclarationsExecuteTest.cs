/*
 * Runs MergePartialDeclarationsAction on ten cases through the inherited execute harness. Most
 * cases pass one input file, while Test03, Test06 and Test10 also pass a .1 companion through the
 * additional files parameter.
 */
using JetBrains.MelbeTra.ContextActions.CSharp;
using NUnit.Framework;

namespace JetBrains.MelbeTra.ContextActions
{
	[TestFixture()]
	public class MergePartialDeclarationsExecuteTest : ContextActionExecuteTestBase
	{
    protected override ICSharpContextAction CreateContextAction(ICSharpContextActionDataProvider provider)
    {
      return new MergePartialDeclarationsAction(provider);
    }

    protected override string ExtraPath
    {
      get
      {
        return "MergePartialDeclarations";
      }
    }

    [Test()]
    public void Test01()
    {
      DoTestOneFile("test01.cs");
    }

    [Test()]
    public void Test02()
    {
        DoTestOneFile("test02.cs");
    }
    [Test()]
    public void Test03()
    {
      // test03.1.cs is passed as an additional file alongside the main input test03.cs.
      DoTestOneFile("test03.cs", "test03.1.cs");
    }
    [Test()]
    public void Test04()
    {
      DoTestOneFile("test04.cs");
    }
    [Test()]
    public void Test05()
    {
      DoTestOneFile("test05.cs");
    }
    [Test()]
    public void Test06()
    {
      // Second case with a companion file, following the same main-plus-.1 naming.
      DoTestOneFile("test06.cs", "test06.1.cs");
    }
    [Test()]
    public void Test07()
    {
      DoTestOneFile("test07.cs");
    }
    [Test()]
    public void Test08()
    {
      DoTestOneFile("test08.cs");
    }
    [Test()]
    public void Test09()
    {
      DoTestOneFile("test09.cs");
    }
    [Test()]
    public void Test10()
    {
      // Same pattern as Test03 and Test06: a main file plus its .1 companion.
      DoTestOneFile("test10.cs", "test10.1.cs");
    }

	}
}
