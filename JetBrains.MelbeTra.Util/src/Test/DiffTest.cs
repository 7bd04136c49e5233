/*
 * Checks Diff.Calc on small int arrays. Calc takes the two lengths and an equality delegate over
 * an index pair, and returns fragments that pair a half-open range in each sequence with EQUAL,
 * MODIFIED, ADDED or DELETED. DoTest compares the result with the expected list element by
 * element, so count, order and ranges must all match.
 */
using System.Collections.Generic;
using JetBrains.MelbeTra.Vcs.Diff.Impl;
using NUnit.Framework;

namespace JetBrains.MelbeTra.Util.Test
{
  [TestFixture]
  public class DiffTest
  {
    static void DoTest(int[] ar1, int[] ar2, params DiffFragment[] gold) {
      // The delegate indexes ar1 with its first argument and ar2 with its second, so Calc sees
      // only the lengths and element equality.
      IList<DiffFragment> res = Diff.Calc(ar1.Length, ar2.Length, delegate(int x, int y) { return ar1[x] == ar2[y]; });
      Assert.AreEqual(res.Count, gold.Length);
      for(int i = 0; i < res.Count; i++) {
        // This relies on DiffFragment equality holding between separately built fragments with the
        // same ranges and type.
        Assert.AreEqual(res[i], gold[i]);
      }
    }

    [Test]
    public void test01() {
      DoTest(
        new int[] { 1, 2, 3 }, new int[] { 1, 2, 3 },
        new DiffFragment(new TextRange(0, 3), new TextRange(0, 3), DiffFragmentType.EQUAL)
      );
    }
    
    [Test]
    public void test02() {
      int[] i1 = new int[] { 1, 2 };
      int[] i2 = new int[] { 1, 3 };
      DoTest(
        i1, i2,
        new DiffFragment(new TextRange(0, 1), new TextRange(0, 1), DiffFragmentType.EQUAL),
        new DiffFragment(new TextRange(1, 2), new TextRange(1, 2), DiffFragmentType.MODIFIED)
      );      
    }
    
    [Test]
    public void test03() {
      int[] i1 = new int[] { 1, 3 };
      int[] i2 = new int[] { 2, 3 };
      DoTest(
        i1, i2,
        new DiffFragment(new TextRange(0, 1), new TextRange(0, 1), DiffFragmentType.MODIFIED),
        new DiffFragment(new TextRange(1, 2), new TextRange(1, 2), DiffFragmentType.EQUAL)
      );
    }
    
    [Test]
    public void test04() {
      int[] i1 = new int[] { 1, 2 };
      DoTest(
        i1, new int[] { 1, 2, 3 },
        new DiffFragment(new TextRange(0, 2), new TextRange(0, 2), DiffFragmentType.EQUAL),
        new DiffFragment(new TextRange(2, 2), new TextRange(2, 3), DiffFragmentType.ADDED)
      );      
    }
    
    [Test]
    public void test05() {
      int[] i1 = new int[] { 1, 2, 3 };
      int[] i2 = new int[] { 2, 3 };
      DoTest(
        i1, i2,
        new DiffFragment(new TextRange(0, 1), new TextRange(0, 0), DiffFragmentType.DELETED),
        new DiffFragment(new TextRange(1, 3), new TextRange(0, 2), DiffFragmentType.EQUAL)
      );
    }
    
    [Test]
    public void test06() {
      DoTest(
        new int[] { 1, 2, 3 }, new int[] { 4, 2, 5 },
        new DiffFragment(new TextRange(0, 1), new TextRange(0, 1), DiffFragmentType.MODIFIED),
        new DiffFragment(new TextRange(1, 2), new TextRange(1, 2), DiffFragmentType.EQUAL),
        new DiffFragment(new TextRange(2, 3), new TextRange(2, 3), DiffFragmentType.MODIFIED)
      );      
    }
    
    [Test]
    public void test07() {
      int[] i1 = new int[] { 1, 2 };
      int[] i2 = new int[] { 3, 4 };
      DoTest(i1, i2,
        new DiffFragment(new TextRange(0, 2), new TextRange(0, 2), DiffFragmentType.MODIFIED)        
      );      
    }

    [Test]
    public void test08() {
      DoTest(
        new int[] { 1, 2, 3 }, new int[] { 4, 5, 6 },
        new DiffFragment(new TextRange(0, 3), new TextRange(0, 3), DiffFragmentType.MODIFIED)        
      );            
    }
    
    [Test]
    public void test09() {
      DoTest(
        new int[] { 1, 2, 3, 4 }, new int[] { 1, 4, 3, 2 },
        new DiffFragment(new TextRange(0, 1), new TextRange(0, 1), DiffFragmentType.EQUAL),
        new DiffFragment(new TextRange(1, 3), new TextRange(1, 1), DiffFragmentType.DELETED),
        new DiffFragment(new TextRange(3, 4), new TextRange(1, 2), DiffFragmentType.EQUAL),
        new DiffFragment(new TextRange(4, 4), new TextRange(2, 4), DiffFragmentType.ADDED)
      );      
    }
    
    [Test]
    public void test10() {
      int[] i1 = new int[] { 1, 3 };
      DoTest(
        i1, new int[] { 1, 2, 3 },
        new DiffFragment(new TextRange(0, 1), new TextRange(0, 1), DiffFragmentType.EQUAL),
        new DiffFragment(new TextRange(1, 1), new TextRange(1, 2), DiffFragmentType.ADDED),
        new DiffFragment(new TextRange(1, 2), new TextRange(2, 3), DiffFragmentType.EQUAL)
      );
    }
  }
}
