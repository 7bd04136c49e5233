/*
 * Exercises the packed-integer structures: a PackedIntArray stores fixed-width values that cross
 * 32-bit word boundaries and is widened into a copy, then a PackedIntSet and a PackedIntToIntMap
 * are filled, thinned by removal and compacted.
 */
using System;
using JetBrains.MelbeTra.Util.DataStructures;
using NUnit.Framework;

namespace JetBrains.MelbeTra.Util.Tests
{
  [TestFixture]
  public class PackedIntTest
  {
    [Test]
    public void ValuesKeepTheirBitsAcrossWordsAndWidening()
    {
      // 13 bits a value: values straddle the 32-bit words.
      PackedIntArray array = new PackedIntArray(50, 13);
      for (int i = 0; i < array.Length; i++)
        array[i] = new uint[] { (uint) (i * 163) & 0x1FFF };
      PackedIntArray wide = PackedIntArray.IncreaseValueBits(array, 40);
      // 40 bits take two 32-bit ints per value, so each value is read and written as a two-element
      // array.
      Assert.AreEqual(2, wide.ValueInts);
      // Writing to the wide copy must leave the source array unchanged, and the loop below checks
      // this for every index.
      wide[7] = new uint[] { 0xFFFFFFFF, 0xFF };
      for (int i = 0; i < array.Length; i++)
      {
        Assert.AreEqual((uint) (i * 163) & 0x1FFF, array[i][0], "at " + i);
        if (i != 7)
          Assert.AreEqual((uint) (i * 163) & 0x1FFF, wide[i][0], "at " + i);
      }
      Assert.AreEqual(new uint[] { 0xFFFFFFFF, 0xFF }, wide[7]);

      Assert.Throws<ArgumentOutOfRangeException>(delegate { uint[] v = array[50]; });
      // Narrowing from 40 back to 13 bits is refused, and so is copying the 13-bit array into the
      // 40-bit one.
      Assert.Throws<ArgumentException>(delegate { PackedIntArray.IncreaseValueBits(wide, 13); });
      Assert.Throws<ArgumentException>(delegate { array.CopyTo(wide, 1); });
    }

    [Test]
    public void SetAndMapGrowAndCompact()
    {
      PackedIntSet set = new PackedIntSet(20, 7, 0.7);
      PackedIntToIntMap map = new PackedIntToIntMap(20, 36);
      // Keys 0, 3, ..., 2997 give 1000 entries, and removing the multiples of 6 takes out 500. The
      // odd multiples of 3, such as 2997, remain, while 2994 is removed and 2998 was never added.
      for (uint key = 0; key < 3000; key += 3)
      {
        set.Add(key);
        map[key] = new uint[] { key * 2, key & 0xF };
      }
      for (uint key = 0; key < 3000; key += 6)
      {
        set.Remove(key);
        map.Remove(key);
      }
      set.Compact();
      Assert.AreEqual(500, set.Count);
      Assert.AreEqual(500, map.Count);
      Assert.IsTrue(set.Contains(2997));
      Assert.IsFalse(set.Contains(2994));
      Assert.IsFalse(set.Contains(2998));
      Assert.AreEqual(new uint[] { 2997 * 2, 2997 & 0xF }, map[2997]);
      Assert.IsFalse(map.ContainsKey(2994));
    }
  }
}
