/*
 * Exercises PackedIntArray, which holds a fixed number of entries, each ValueBits wide, and reads
 * and writes them as uint arrays of ValueInts words. The fixed tests read each value back right
 * after writing it and again after all writes, so a later write that corrupted a neighbouring
 * entry would be caught. The random tests do the same for many widths and then compare every index
 * against a shadow copy.
 */
using System;
using JetBrains.MelbeTra.Util.DataStructures;
using NUnit.Framework;

namespace JetBrains.MelbeTra.Util
{
  [TestFixture]
  public class PackedIntArrayTest
  {
    [Test]
    public void Test1()
    {
      // These are 17-bit entries, and every value here is below 2^17 = 131072, so each fits in one
      // word.
      PackedIntArray array = new PackedIntArray(10, 17);
      AssignAndCheck(array, 3, 70196);
      AssignAndCheck(array, 4, 22136);
      AssignAndCheck(array, 2, 100488);
      AssignAndCheck(array, 9, 109226);
      AssignAndCheck(array, 0, 48059);
      Check(array, 3, 70196);
      Check(array, 4, 22136);
      Check(array, 2, 100488);
      Check(array, 9, 109226);
      Check(array, 0, 48059);

    }

    [Test]
    public void Test2()
    {
      // 40-bit entries take two words, and the second word carries the top 8 bits, so it stays at
      // most 255.
      PackedIntArray array = new PackedIntArray(10, 40);
      AssignAndCheck(array, 3, new uint[] {123456, 255});
      AssignAndCheck(array, 4, new uint[] {789123456, 170});
      AssignAndCheck(array, 2, new uint[] {1234567890, 187});
      Check(array, 3, new uint[] {123456, 255});
      Check(array, 4, new uint[] {789123456, 170});
      Check(array, 2, new uint[] {1234567890, 187});
    }

    [Test]
    public void TestRandom1()
    {
      DoRandomTest(100, 7, 1234);
    }

    [Test]
    public void TestRandom2()
    {
      DoRandomTest(100, 8, 1234);
    }

    [Test]
    public void TestRandom3()
    {
      DoRandomTest(100, 32, 1234);
    }

    [Test]
    public void TestRandom4()
    {
      DoRandomTest(100, 35, 1234);
    }

    [Test]
    public void TestRandom5()
    {
      DoRandomTest(100, 78, 1234);
    }

    [Test]
    public void TestRandom6()
    {
      DoRandomTest(100, 96, 1234);
    }


    private static void DoRandomTest(int arrayLength, int valueBits, int seed)
    {
      PackedIntArray array = new PackedIntArray(arrayLength, valueBits);
      Random random = new Random(seed);
      uint[][] values = new uint[array.Length][];
      // This is the mask for the top word, keeping ValueBits%32 bits: for 35 bits, 35%32 = 3 and
      // 0xFFFFFFFF >> 29 = 7. For a multiple of 32, C# reduces the shift count 32 to 0, which
      // gives all ones, so the top word keeps every bit.
      uint mask = 0xFFFFFFFF >> (32 - (array.ValueBits%32));
      // This is what indexes never written during the loop are expected to read back as.
      uint[] zeroValue = new uint[array.ValueInts];

      for (int k = 0; k < 1000; k++)
      {
        int index = random.Next(array.Length);
        uint[] value = new uint[array.ValueInts];
        for (int i = 0; i < value.Length; i++)
        {
          uint item = (uint) random.Next();
          if (i == value.Length - 1 && mask != 0)
            item &= mask;
          value[i] = item;
        }
        AssignAndCheck(array, index, value);
        // A later write to the same index overwrites this shadow entry, so it always holds the
        // last value written there.
        values[index] = value;
      }
      for (int k = 0; k < values.Length; k++)
      {
        uint[] value = values[k];
        if (value == null)
          value = zeroValue;
        CheckValue(value, array[k]);
      }
    }  
    
    private static void AssignAndCheck(PackedIntArray array, int index, uint value)
    {
      AssignAndCheck(array, index, new []{value});
    }
    
    private static void AssignAndCheck(PackedIntArray array, int index, uint[] value)
    {
      array[index] = value;
      Check(array, index, value);
    }

    private static void Check(PackedIntArray array, int index, uint value)
    {
      Check(array, index, new [] {value});
    }

    private static void Check(PackedIntArray array, int index, uint[] value)
    {
      uint[] actual = array[index];
      CheckValue(actual, value);
    }

    private static void CheckValue(uint[] expected, uint[] actual)
    {
      Assert.AreEqual(actual.Length, expected.Length);
      for (int i = 0; i < expected.Length; i++)
      {
        uint expectedValue = expected[i];
        uint actualValue = actual[i];
        Assert.AreEqual(actualValue, expectedValue);
      }        
    }
  }
}
