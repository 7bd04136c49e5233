/*
 * Availability tests for SwitchToIfElseAction, using ContextActionAvailabilityTestBase. Each of
 * the seven tests hands one "a_"-prefixed data file to DoTestOneFile under the "SwitchToIfElse"
 * path string. The execute fixture shares that path string.
 */
using System;
using NUnit.Framework;
using JetBrains.MelbeTra.ContextActions.CSharp;

namespace JetBrains.MelbeTra.ContextActions
{
  [TestFixture]
  public class SwitchToIfElseAvailabilityTest : ContextActionAvailabilityTestBase
  {
    /// <summary>
    /// Builds a new action for each provider passed in, so no action state is carried over between
    /// calls.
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

    [Test]
    public void Test_04()
    {
      DoTestOneFile("a_test04.cs");
    }

    [Test]
    public void Test_05()
    {
      DoTestOneFile("a_test05.cs");
    }

    [Test]
    public void Test_06()
    {
      DoTestOneFile("a_test06.cs");
    }

    [Test]
    public void Test_07()
    {
      DoTestOneFile("a_test07.cs");
    }
  }
}
