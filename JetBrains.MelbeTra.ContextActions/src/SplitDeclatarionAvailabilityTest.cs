/*
 * Availability tests for SplitDeclarationAction. The two overrides give
 * ContextActionAvailabilityTestBase a way to build the action from a provider and a path string.
 * Each test hands one "a_"-prefixed data file name to DoTestOneFile.
 */
using System;
using NUnit.Framework;
using JetBrains.MelbeTra.ContextActions.CSharp;

namespace JetBrains.MelbeTra.ContextActions
{
  [TestFixture]
  public class SplitDeclatarionAvailabilityTest : ContextActionAvailabilityTestBase
  {
    protected override ICSharpContextAction CreateContextAction(ICSharpContextActionDataProvider provider)
    {
      return new SplitDeclarationAction(provider);
    }

    protected override String ExtraPath
    {
      get { return "SplitDeclaration"; }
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
