/*
 * Tests PackedIntKeyMap<int> with keys limited to a bit width. Two fixed put, remove and overwrite
 * sequences check contents and Count, and the random runs are driven by the base class through the
 * key, value and comparison hooks overridden here.
 */
using System;
using JetBrains.MelbeTra.Util.DataStructures;
using NUnit.Framework;

namespace JetBrains.MelbeTra.Util
{
  [TestFixture]
  public class PackedIntKeyMapTest : PackedIntKeyMapTestBase<uint, int, PackedIntKeyMap<int>, PackedIntKeyMapStorage<int>, uint>
  {
    /// <summary>
    /// This is the key width used by CreateRandomKey, set by DoRandomTest before the map is handed
    /// to the base run.
    /// </summary>
    private int myKeyBits;

    protected override uint CreateRandomKey(Random random, PackedIntKeyMap<int> map)
    {
      // For 13 bits this mask is 0x1FFF, so keys fall in 0..8191.
      uint mask = 0xFFFFFFFF >> (32 - myKeyBits);
      return (uint) random.Next(int.MinValue, int.MaxValue) & mask;
    }

    protected override int CreateRandomValue(Random random, PackedIntKeyMap<int> map)
    {
      return random.Next();
    }

    protected override void CheckValue(int expected, int actual)
    {
      Assert.AreEqual(expected, actual);
    }

    [Test]
    public void Test1()
    {
      PackedIntKeyMap<int> map = new PackedIntKeyMap<int>(7);
      PutAndCheck(map, 3, 291);
      PutAndCheck(map, 4, 2047);
      PutAndCheck(map, 2, 564);
      PutAndCheck(map, 16, 837);
      // 127 is the largest key a 7-bit map can hold.
      PutAndCheck(map, 127, 1383);
      RemoveAndCheck(map, 2);
      PutAndCheck(map, 16, 273);
      // Five distinct keys were put and one was removed, and the second put on 16 replaced its
      // value rather than adding an entry, which leaves 4.
      Assert.AreEqual(4, map.Count);
      Check(map, 3, 291);
      Check(map, 4, 2047);
      Check(map, 16, 273);
      Check(map, 127, 1383);
    }

    [Test]
    public void Test2()
    {
      PackedIntKeyMap<int> map = new PackedIntKeyMap<int>(31);
      PutAndCheck(map, 1234567890, 1);
      PutAndCheck(map, 5361253, 2);
      PutAndCheck(map, 4732847, 3);
      PutAndCheck(map, 423411234, 4);
      RemoveAndCheck(map, 5361253);
      PutAndCheck(map, 4732847, 5);
      Assert.AreEqual(3, map.Count);
      Check(map, 1234567890, 1);
      Check(map, 4732847, 5);
      Check(map, 423411234, 4);
    }

    [Test]
    public void TestRandom1()
    {
      DoRandomTest(13, 1234);
    }

    [Test]
    public void TestRandom2()
    {
      DoRandomTest(31, 1234);
    }

    private void DoRandomTest(int keyBits, int seed)
    {
      // This must be set before the base run starts, because CreateRandomKey reads it.
      myKeyBits = keyBits;
      DoRandomTest(new PackedIntKeyMap<int>(keyBits), seed);
    }
  }
}
