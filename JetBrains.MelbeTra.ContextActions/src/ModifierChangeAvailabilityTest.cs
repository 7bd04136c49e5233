/*
 * Checks where ModifierChangeAction is offered, one a_-prefixed input per test. The inherited
 * availability harness gets the action from CreateContextAction and the data from the
 * ModifierChange folder.
 */
using JetBrains.MelbeTra.ContextActions.CSharp;
using NUnit.Framework;

namespace JetBrains.MelbeTra.ContextActions
{
	[TestFixture()]
	public class ModifierChangeAvailabilityTest : ContextActionAvailabilityTestBase
	{
		protected override ICSharpContextAction CreateContextAction(ICSharpContextActionDataProvider provider)
		{
			return new ModifierChangeAction(provider);
		}

    /// <summary>
    /// Shared with the execute fixture, whose inputs drop the a_ prefix.
    /// </summary>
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
			DoTestOneFile("a_test01.cs");
		}
    [Test()]
    public void Test_02()
    {
      DoTestOneFile("a_test02.cs");
    }
    [Test()]
    public void Test_03()
    {
      DoTestOneFile("a_test03.cs");
    }
    [Test()]
    public void Test_04()
    {
      DoTestOneFile("a_test04.cs");
    }
    [Test()]
    public void Test_05()
    {
      DoTestOneFile("a_test05.cs");
    }

	}
}
