/*
 * Execute tests for TernaryToIfAction, using ContextActionExecuteTestBase. Each of the ten tests
 * passes one testNN.cs file to DoTestOneFile under the "TernaryToIf" path string. That string is
 * shared with the availability fixture, whose file names carry an "a_" prefix.
 */
using System;
using NUnit.Framework;
using JetBrains.MelbeTra.ContextActions.CSharp;

namespace JetBrains.MelbeTra.ContextActions
{
  [TestFixture]
  public class TernaryToIfExecuteTest : ContextActionExecuteTestBase
  {
    /// <summary>
    /// Builds a new action from the provider the base class hands in.
    /// </summary>
    protected override ICSharpContextAction CreateContextAction(ICSharpContextActionDataProvider provider)
    {
      return new TernaryToIfAction(provider);
    }

    protected override String ExtraPath
    {
      get { return "TernaryToIf"; }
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

    /// <summary>
    /// Two-digit numbers keep the file names in order, so test10.cs sorts after test09.cs.
    /// </summary>
    [Test]
    public void Test_10()
    {
      DoTestOneFile("test10.cs");
    }
  }
}
