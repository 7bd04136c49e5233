/*
 * Random tests for a map type, checked against a Dictionary that holds the same operations as a
 * reference. DoRandomTest runs 5000 steps: about 20% remove an existing key when the map is not
 * empty, and the rest put a random key and value. After each step it compares the map with the
 * reference in both directions, then prints statistics before and after Compact(). CompactMapTest
 * fills in string keys and values, plus a fixed scripted case.
 */
using System;
using System.Collections.Generic;
using NUnit.Framework;

using JetBrains.MelbeTra.Util.DataStructures;

namespace JetBrains.MelbeTra.Util
{
	/// <summary>
	/// Common test infrastructure for PackedIntKeyMaps
	/// </summary>
	public abstract class PackedIntKeyMapTestBase<TKey, TValue, TMap, TStorage, TData>
    where TMap : CompactMapBase<TKey, TValue, TStorage, TData>
  {
    /// <summary>
    /// Random keys can repeat an existing key, so a put may overwrite; checkMap[key] = value does
    /// the same to the reference.
    /// </summary>
    protected abstract TKey CreateRandomKey(Random random, TMap map);

    protected abstract TValue CreateRandomValue(Random random, TMap map);

    /// <summary>
    /// Every comparison goes through this hook, so subclasses decide what counts as an equal value.
    /// </summary>
    protected abstract void CheckValue(TValue expected, TValue actual);

    protected void DoRandomTest(TMap map, int seed)
    {
      // A fixed seed makes the whole sequence of operations the same on every run.
      Random random = new Random(seed);
      Dictionary<TKey, TValue> checkMap = new Dictionary<TKey, TValue>();

      const int cnt = 5000;
      for (int i = 0; i < cnt; ++i)
      {
        if (random.NextDouble() < 0.2 && map.Count > 0)
        {
          // n is drawn from map.Count but is used to walk checkMap; this is valid because the
          // previous step's consistency check proved the two counts equal.
          int n = random.Next(map.Count);
          TKey key = default(TKey);
          // Each entry decrements n, and the loop stops once n drops below zero. For example, n =
          // 2 picks the third entry and leaves n at -1.
          foreach (KeyValuePair<TKey, TValue> p in checkMap)
          {
            key = p.Key;
            --n;
            if (n < 0)
              break;
          }
          // n == -1 proves the loop ended through the break, meaning the chosen entry existed.
          Assert.IsTrue(
            n == -1
            );
          Assert.IsTrue(map.ContainsKey(key));
          RemoveAndCheck(map, key);
          checkMap.Remove(key);
        }
        else
        {
          TKey key = CreateRandomKey(random, map);
          TValue value = CreateRandomValue(random, map);
          PutAndCheck(map, key, value);
          checkMap[key] = value;
        }
        
        CheckConsistency(checkMap, map);
      }

      ConsoleHelper.WriteLine("Before Compact():");
      map.DumpStatistics();
      map.Compact();
      ConsoleHelper.WriteLine("After Compact():");
      map.DumpStatistics();
    }

    /// <summary>
    /// Checks equal counts, then looks up each reference entry in the map and each map entry in the
    /// reference. A key found only in the map makes checkMap[key] throw KeyNotFoundException.
    /// </summary>
    private void CheckConsistency(Dictionary<TKey, TValue> checkMap, TMap map)
    {
      Assert.AreEqual(checkMap.Count, map.Count);
      foreach (KeyValuePair<TKey, TValue> p in checkMap)
      {
        TKey key = p.Key;
        TValue value = p.Value;
        CheckValue(value, map[key]);
      }

      foreach (KeyValuePair<TKey, TValue> p in map)
      {
        TKey key = p.Key;
        TValue value = p.Value;
        CheckValue(value, checkMap[key]);
      }
    }

    protected void PutAndCheck(TMap map, TKey key, TValue value)
    {
      map[key] = value;
      Check(map, key, value);
    }

    /// <summary>
    /// Remove must return true for a key that is present, and TryGetValue must no longer find it
    /// afterwards.
    /// </summary>
    protected static void RemoveAndCheck(TMap map, TKey key)
    {
      bool removed = map.Remove(key);
      Assert.IsTrue(removed);
      TValue v;
      bool contains = map.TryGetValue(key, out v);
      Assert.IsFalse(contains);
    }

    protected void Check(TMap map, TKey key, TValue value)
    {
      TValue actualValue = map[key];
      CheckValue(value, actualValue);
    }
  }




	/// <summary>
	/// Test cases for CompactMap
	/// </summary>
	[TestFixture]
	public class CompactMapTest : PackedIntKeyMapTestBase<string, string, CompactMap<string, string>, CompactMapStorage<string, string>, object>
	{
    protected override string CreateRandomKey(Random random, CompactMap<string, string> map)
    {
      // Keys and values are Random.Next() numbers written as decimal strings.
      return random.Next().ToString();
    }

    protected override string CreateRandomValue(Random random, CompactMap<string, string> map)
    {
      return random.Next().ToString();
    }

    protected override void CheckValue(string expected, string actual)
    {
      Assert.AreEqual(expected, actual);
    }

    [Test]
    public void Test1()
    {
      CompactMap<string, string> map = new CompactMap<string, string>();
      PutAndCheck(map, "3", "0x123");
      PutAndCheck(map, "4", "0x7ff");
      PutAndCheck(map, "2", "0x234");
      PutAndCheck(map, "16", "0x345");
      PutAndCheck(map, "127", "0x567");
      RemoveAndCheck(map, "2");
      // This overwrites "16", so the count stays 4 (5 puts minus 1 removal) and the value 0x345 is
      // replaced by 0x111.
      PutAndCheck(map, "16", "0x111");

      Assert.AreEqual(4, map.Count);
      Check(map, "3", "0x123");
      Check(map, "4", "0x7ff");
      Check(map, "16", "0x111");
      Check(map, "127", "0x567");
    }

    [Test]
    public void TestRandom()
    {
      DoRandomTest(1234);
    }

    /// <summary>
    /// Each run starts from a new, empty map.
    /// </summary>
    private void DoRandomTest(int seed)
    {
      DoRandomTest(new CompactMap<string, string>(), seed);
    }
  }
}
