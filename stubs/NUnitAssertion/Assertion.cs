// Stands in for NUnit 2.0's NUnit.Framework.Assertion, which NUnit 3 no longer ships.
// Only the members the first commit calls; each hands on to NUnit 3's Assert.
namespace NUnit.Framework
{
  public static class Assertion
  {
    public static void Assert(bool condition)
    {
      NUnit.Framework.Assert.IsTrue(condition);
    }

    public static void Assert(string message, bool condition)
    {
      NUnit.Framework.Assert.IsTrue(condition, message);
    }

    public static void AssertEquals(object expected, object actual)
    {
      NUnit.Framework.Assert.AreEqual(expected, actual);
    }

    public static void AssertEquals(string message, object expected, object actual)
    {
      NUnit.Framework.Assert.AreEqual(expected, actual, message);
    }

    public static void AssertNotNull(object anObject)
    {
      NUnit.Framework.Assert.IsNotNull(anObject);
    }
  }
}
