/*
 * NUnit fixtures for ForeachToForAction: four execute tests and three availability tests, all
 * reading files under the ExtraPath "ForeachToFor". Some tests first check the runtime's major
 * version and return early when it is below 2, which ends the test before DoTestOneFile is called
 * and without any assertion failing. The other tests always run their file.
 */
using System;
using NUnit.Framework;
using JetBrains.MelbeTra.ContextActions.CSharp;

namespace JetBrains.MelbeTra.ContextActions
{
  [TestFixture]
  public class ForeachToForExecuteTest : ContextActionExecuteTestBase  {
    protected override ICSharpContextAction CreateContextAction(ICSharpContextActionDataProvider provider) {
      return new ForeachToForAction(provider);
    }

    protected override string ExtraPath { get { return "ForeachToFor"; } }

    [Test]
    public void Test_01() {
      DoTestOneFile("test01.cs");
    }

    [Test]
    public void Test_02() {
      DoTestOneFile("test02.cs");
    }

    [Test]
    public void Test_03() {
      // On a runtime with major version 1 this returns at once, so test03.cs is never processed
      // there.
      if (Environment.Version.Major < 2)
        return;
      DoTestOneFile("test03.cs");
    }

    [Test]
    public void Test_04() {
      // Same early return as Test_03: test04.cs is processed only on runtime version 2 or later.
      if (Environment.Version.Major < 2)
        return;
      DoTestOneFile("test04.cs");
    }
  }

  [TestFixture]
  public class ForeachToForAvailabilityTest : ContextActionAvailabilityTestBase  {
    protected override ICSharpContextAction CreateContextAction(ICSharpContextActionDataProvider provider) {
      return new ForeachToForAction(provider);
    }

    protected override string ExtraPath { get { return "ForeachToFor"; } }

    [Test]
    public void Test_01() {
      DoTestOneFile("a_test01.cs");
    }

    [Test]
    public void Test_02() {
      // The only availability test guarded by the runtime version check; a_test01.cs and
      // a_test03.cs run on any runtime.
      if (Environment.Version.Major < 2)
        return;
      DoTestOneFile("a_test02.cs");
    }

    [Test]
    public void Test_03() {
      DoTestOneFile("a_test03.cs");
    }
  }

}
