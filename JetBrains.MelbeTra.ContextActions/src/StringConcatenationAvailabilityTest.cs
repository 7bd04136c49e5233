/*
 * Availability tests for StringConcatenationAction, built on ContextActionAvailabilityTestBase.
 * Each test passes one "a_"-prefixed data file to DoTestOneFile.
 */
using System;
using NUnit.Framework;
using JetBrains.MelbeTra.ContextActions.CSharp;

namespace JetBrains.MelbeTra.ContextActions
{
  [TestFixture]
  public class StringConcatenationAvailabilityTest : ContextActionAvailabilityTestBase
  {
    protected override ICSharpContextAction CreateContextAction(ICSharpContextActionDataProvider provider)
    {
      return new StringConcatenationAction(provider);
    }

    /// <summary>
    /// The same string as the execute fixture, which tells its files apart with names that lack the
    /// "a_" prefix.
    /// </summary>
    protected override String ExtraPath
    {
      get { return "StringConcatenation"; }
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
  }
}
