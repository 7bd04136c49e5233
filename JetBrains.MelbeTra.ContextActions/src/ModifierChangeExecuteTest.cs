/*
 * Runs ModifierChangeAction on four input files through the inherited execute harness, one file
 * per test. CreateContextAction supplies the action and the ModifierChange folder supplies the
 * data.
 */
using JetBrains.MelbeTra.ContextActions.CSharp;
using NUnit.Framework;

namespace JetBrains.MelbeTra.ContextActions
{
	[TestFixture()]
	public class ModifierChangeExecuteTest : ContextActionExecuteTestBase
	{
		protected override ICSharpContextAction CreateContextAction(ICSharpContextActionDataProvider provider)
		{
			return new ModifierChangeAction(provider);
		}

    protected override string ExtraPath
    {
      get
      {
        return "ModifierChange";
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
      // Last case; test01.cs to test04.cs map one to one onto Test_01 to Test_04.
      DoTestOneFile("test04.cs");
    }
	}
}
