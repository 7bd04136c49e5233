/*
 * Checks that WeakHashtable still returns the stored values for keys that survive a full garbage
 * collection.
 */
using System;
using NUnit.Framework;

namespace JetBrains.MelbeTra.Util.Test
{
  [TestFixture]
  public class WeakHashtableTest
  {
    [Test]
    public void test1()
    {
      WeakHashtable target = new WeakHashtable(2);
      WeakReference r1, r2;

      object k1 = new object();
      object k2 = new object();
      target[k1] = "aa";
      target[k2] = "bb";
      r1 = new WeakReference(k1);
      r2 = new WeakReference(k2);

      // Collects, runs finalizers and collects again, so objects freed by finalizers are also
      // reclaimed. The locals k1 and k2 may keep the keys alive, so each assertion accepts either
      // a collected key or its original value.
      GC.Collect();
      GC.WaitForPendingFinalizers();
      GC.Collect();
      
      object v1 = r1.Target;
      object v2 = r2.Target;
      
      Assert.IsTrue(v1 == null || (string)target[v1] == "aa");
      Assert.IsTrue(v2 == null || (string)target[v2] == "bb");
    }
  }
}
