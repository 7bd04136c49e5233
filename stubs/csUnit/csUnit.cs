// Stands in for the csUnit test framework. Only what the first commit uses: the fixture, test,
// set-up and tear-down attributes and Assert.True. Each is an NUnit 3 attribute or call, so
// csUnit fixtures run under the NUnit runner.
using System;

namespace csUnit
{
  public class TestFixtureAttribute : NUnit.Framework.TestFixtureAttribute
  {
  }

  public class TestAttribute : NUnit.Framework.TestAttribute
  {
  }

  public class SetUpAttribute : NUnit.Framework.SetUpAttribute
  {
  }

  public class TearDownAttribute : NUnit.Framework.TearDownAttribute
  {
  }

  public static class Assert
  {
    public static void True(bool condition)
    {
      NUnit.Framework.Assert.IsTrue(condition);
    }
  }
}
