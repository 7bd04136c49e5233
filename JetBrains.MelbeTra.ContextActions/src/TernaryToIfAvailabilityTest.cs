/*
 * Availability tests for TernaryToIfAction, using ContextActionAvailabilityTestBase. Each test
 * passes one "a_"-prefixed data file to DoTestOneFile under the "TernaryToIf" path string.
 */
using System;
using NUnit.Framework;
using JetBrains.MelbeTra.ContextActions.CSharp;

namespace JetBrains.MelbeTra.ContextActions
{
  [TestFixture]
  public class TernaryToIfAvailabilityTest : ContextActionAvailabilityTestBase
  {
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
      DoTestOneFile("a_test01.cs");
    }

    [Test]
    public void Test_02()
    {
      DoTestOneFile("a_test02.cs");
    }
  }
}
