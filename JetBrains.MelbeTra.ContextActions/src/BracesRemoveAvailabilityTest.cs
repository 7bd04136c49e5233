/*
 * Runs BracesRemoveAction's availability checks over three data files. ExtraPath makes their data
 * resolve under ContextActions\BracesRemove, and the base class tests each on and off caret marker
 * in them.
 */
using JetBrains.MelbeTra.ContextActions.CSharp;
using NUnit.Framework;

namespace JetBrains.MelbeTra.ContextActions
{
  [TestFixture]
  public class BracesRemoveAvailabilityTest : ContextActionAvailabilityTestBase
  {
    protected override ICSharpContextAction CreateContextAction( ICSharpContextActionDataProvider provider )
    {
      return new BracesRemoveAction( provider );
    }
    protected override string ExtraPath	{ get { return "BracesRemove"; } }
    
    [Test]
    public void Test_01()
    {
      DoTestOneFile("a_test01.cs");
    }
    
    
    [Test]
    public void Test_02()
    {
      DoTestOneFile("a_test02.cs");
    }

    [Test]
    public void Test_03()
    {
      DoTestOneFile("a_test03.cs");
    }
  }
}
