/*
 * Checks WeakToStrongHashtable's indexer: assigning to an existing key replaces its value, and
 * after Remove the indexer returns null instead of throwing.
 */
using NUnit.Framework;

namespace JetBrains.MelbeTra.Util.Test
{
  [TestFixture]
  public class WeakToStrongHashtableTest
  {
    [Test]
    public void test1()
    {
      WeakToStrongHashtable target = new WeakToStrongHashtable();

      object key = "key";
      object val1 = "val1";
      object val2 = "val2";

      target[key] = val1;

      Assert.AreEqual(target[key], val1);

      target[key] = val2;

      Assert.AreEqual(target[key], val2);

      target.Remove(key);
      
      Assert.AreEqual(target[key], null);
    }
  }
}
