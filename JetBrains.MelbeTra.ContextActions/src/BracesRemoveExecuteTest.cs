/*
 * Runs BracesRemoveAction on twelve data files, test01.cs to test12.cs, through the execute test
 * base. That base places the caret at each file's caret marker, applies the action's item and
 * compares the resulting text with the expected output.
 */
using JetBrains.MelbeTra.ContextActions.CSharp;
using NUnit.Framework;

namespace JetBrains.MelbeTra.ContextActions
{
  [TestFixture]
  public class BracesRemoveExecuteTest : ContextActionExecuteTestBase
  {
    protected override ICSharpContextAction CreateContextAction( ICSharpContextActionDataProvider provider )
    {
      return new BracesRemoveAction( provider );
    }
    /// <summary>
    /// The base class combines this with ContextActions\, so these files share a data folder with
    /// the availability tests.
    /// </summary>
    protected override string ExtraPath	{ get { return "BracesRemove"; } }
    [Test]
    public void Test_01()
    {
      DoTestOneFile("test01.cs");
    }
    [Test]
    public void Test_02()
    {
      DoTestOneFile("test02.cs");
    }
    [Test]
    public void Test_03()
    {
      DoTestOneFile("test03.cs");
    }
    [Test]
    public void Test_04()
    {
      DoTestOneFile("test04.cs");
    }
    [Test]
    public void Test_05()
    {
      DoTestOneFile("test05.cs");
    }
    [Test]
    public void Test_06()
    {
      DoTestOneFile("test06.cs");
    }
    [Test]
    public void Test_07()
    {
      DoTestOneFile("test07.cs");
    }
    [Test]
    public void Test_08()
    {
      DoTestOneFile("test08.cs");
    }
    [Test]
    public void Test_09()
    {
      DoTestOneFile("test09.cs");
    }    
    [Test]
    public void Test_10()
    {
      DoTestOneFile("test10.cs");
    }
    [Test]
    public void Test_11()
    {
      DoTestOneFile("test11.cs");
    }
    [Test]
    public void Test_12()
    {
      DoTestOneFile("test12.cs");
    }
  }
}
