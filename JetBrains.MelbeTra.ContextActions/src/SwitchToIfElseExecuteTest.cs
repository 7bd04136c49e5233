/*
 * Execute tests for SwitchToIfElseAction, using ContextActionExecuteTestBase. Each of the six
 * tests passes one testNN.cs file to DoTestOneFile. The path string is the same one the
 * availability fixture uses, and the missing "a_" prefix keeps the two sets of files apart.
 */
using System;
using NUnit.Framework;
using JetBrains.MelbeTra.ContextActions.CSharp;

namespace JetBrains.MelbeTra.ContextActions
{
  [TestFixture]
  public class SwitchToIfElseExecuteTest : ContextActionExecuteTestBase
  {
    /// <summary>
    /// Builds a new action for each provider, as the other fixtures do.
    /// </summary>
    protected override ICSharpContextAction CreateContextAction(ICSharpContextActionDataProvider provider)
    {
      return new SwitchToIfElseAction(provider);
    }

    protected override String ExtraPath
    {
      get { return "SwitchToIfElse"; }
    }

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
  }
}
