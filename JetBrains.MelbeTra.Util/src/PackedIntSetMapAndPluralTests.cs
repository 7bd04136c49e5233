/*
 * Tests two packed integer containers and a noun pluralizer. The set and map fixtures plug key and
 * value generators and a value comparer into the shared PackedIntKeyMapTestBase. They then drive
 * its PutAndCheck, RemoveAndCheck, Check and DoRandomTest helpers with fixed cases and with seeded
 * random runs. Each fixture stores the key width in myKeyBits so that random keys are masked to
 * the width of the map under test. The plural fixture pins the expected outputs of
 * NounUtil.GetPlural for regular, sibilant, y-ending and irregular nouns.
 */
using JetBrains.MelbeTra.Util.DataStructures;
using NUnit.Framework;

namespace JetBrains.MelbeTra.Util
{
    [TestFixture]
    public class PackedIntSetTest : PackedIntKeyMapTestBase<uint, object, PackedIntSetInternal, PackedIntArray, object>
    {
        /// <summary>
        /// Key width for the current random run. DoRandomTest sets it before the base run starts,
        /// because CreateRandomKey reads it.
        /// </summary>
        private int myKeyBits;

        protected override uint CreateRandomKey(System.Random random, PackedIntSetInternal map)
        {
            // Keeps the low myKeyBits bits: 13 bits gives 0x1FFF (8191), and 31 bits gives
            // 0x7FFFFFFF.
            uint mask = uint.MaxValue >> (32 - myKeyBits);
            // Drawing from the full signed range and casting to uint fills the whole word with
            // random bits before the mask cuts it down.
            return ((uint)random.Next(int.MinValue, int.MaxValue)) & mask;
        }

        protected override object CreateRandomValue(System.Random random, PackedIntSetInternal map)
        {
            // Sets carry no payload, so every value is null and CheckValue compares null with
            // null.
            return null;
        }

        protected override void CheckValue(object expected, object actual) 
        {
            Assert.AreEqual(expected, actual);
        }
        [Test]
        public void Test1() {
            // Seven key bits allow keys 0..127, so 127 exercises the largest possible key.
            var map = new PackedIntSetInternal(7);
            PutAndCheck(map,  3);
            PutAndCheck(map,  4);
            PutAndCheck(map,  2);
            PutAndCheck(map, 16);
            PutAndCheck(map, 127);
            
            RemoveAndCheck(map,  2);
            // Putting 16 while it is already present must not add an entry: five distinct puts
            // minus one removal leaves the count of 4 checked below.
            PutAndCheck(map, 16);
            
            Assert.AreEqual(4, map.Count);
            Check(map,  3);
            Check(map,  4);
            Check(map, 16);
            Check(map,127);
        }

        [Test]
        public void Test2() {
            // With 31 key bits, every key below 2^31 fits, including 1234567890.
            var map = new PackedIntSetInternal(31);
            PutAndCheck(map, 1234567890);
            PutAndCheck(map, 5361253);
            PutAndCheck(map, 4732847);
            PutAndCheck(map, 423411234);
            
            RemoveAndCheck(map, 5361253);
            // Re-adds a key that is still present after a different key was removed, so the count
            // must stay at three.
            PutAndCheck(map, 4732847);

            Assert.AreEqual(3, map.Count);
            Check(map, 1234567890);
            Check(map, 4732847);
            Check(map,  423411234);
        }
        [Test]
        public void TestRandom1() { DoRandomTest(13, 1234); }
        [Test]
        public void TestRandom2() { DoRandomTest(31, 1234); }

        private void DoRandomTest(int keyBits, int seed)
        {
            // Must be assigned before the base run begins, since the random key generator reads it
            // on every draw.
            myKeyBits = keyBits;
            DoRandomTest(new PackedIntSetInternal(keyBits), seed);
        }

        private void PutAndCheck(PackedIntSetInternal map, uint key)
        {
            PutAndCheck(map, key, null);
        }

        private void Check(PackedIntSetInternal map, uint key)
        {
            Check(map, key, null);
        }
    }

    [TestFixture]
    public class PackedIntToIntMapTest: PackedIntKeyMapTestBase<uint, uint[], PackedIntToIntMap, PackedIntArray, uint[]>
    {
        /// <summary>
        /// Key width of the map in the current random run, read by CreateRandomKey.
        /// </summary>
        private int myKeyBits;

        protected override uint CreateRandomKey(System.Random random, PackedIntToIntMap map)
        {
            uint keyMask = uint.MaxValue >> (32 - myKeyBits);
            return ((uint)random.Next(int.MinValue, int.MaxValue)) & keyMask;
        }

        protected override uint[] CreateRandomValue(System.Random random, PackedIntToIntMap map) {
            // Mask for the last word of a value. ValueBits 7 gives 127, and ValueBits 33 gives 33
            // % 32 = 1, so the last word is 0 or 1. For ValueBits 32 the remainder is 0, and C#
            // takes the shift count 32 modulo 32, so the mask is all ones.
            uint valueMask = uint.MaxValue >> (32 - (map.ValueBits % 32));
        
            // Holds one uint per word the map uses for a value. Only the last word is masked; the
            // other words keep full random.Next results, which are never negative, so their top
            // bit stays clear.
            var value = new uint[map.ValueInts];
            for(int i = 0; i != value.Length; ++i) {
                uint part = (uint)random.Next();
                if (i == value.Length - 1 && valueMask != 0) {
                    part = part & valueMask;
                }
                value[i] = part;
            }
            return value;
        }

        protected override void CheckValue(uint[] expected, uint[] actual) 
        {
            // Compares the word count first, so a length mismatch fails before any element is
            // read.
            Assert.AreEqual(expected.Length, actual.Length);
            for (int i = 0; i < expected.Length; ++i)
            {
                uint expectedPart = expected[i];
                uint actualPart = actual[i];
                Assert.AreEqual((decimal)expectedPart, (decimal)actualPart);
            }
        }

        [Test]
        public void Test1() {
            // 7-bit keys and 11-bit values; 2047 is the largest 11-bit value.
            var map = new PackedIntToIntMap(7, 11);

            PutAndCheck(map,  3,  291);
            PutAndCheck(map,  4, 2047);
            PutAndCheck(map,  2,  564);
            PutAndCheck(map, 16,  837);
            PutAndCheck(map, 127, 1383);
            
            RemoveAndCheck(map, 2);
            // Overwrites key 16, so the later Check expects 273 and the count stays 4.
            PutAndCheck(map, 16, 273);
            
            Assert.AreEqual(4, map.Count);
            Check(map,  3, 291);
            Check(map,  4, 2047);
            Check(map, 16, 273);
            Check(map, 127, 1383);
        }

        [Test]
        public void Test2() {
            // 40-bit values take two words. Every second word used here is at most 255, which fits
            // the 8 bits beyond the first 32.
            var map = new PackedIntToIntMap(32, 40);
            PutAndCheck(map, 1234567890, new uint[] {123456, 255});
            PutAndCheck(map,  5361253, new uint[] {789123456, 170});
            PutAndCheck(map,  4732847, new uint[] {1234567890, 187});
            PutAndCheck(map,   423411234, new uint[] {1312, 31});
            
            RemoveAndCheck(map, 5361253);
            PutAndCheck(map, 4732847, new uint[] {12123, 204});

            Assert.AreEqual(3, map.Count);
            Check(map, 1234567890, new uint[] {123456, 255});
            Check(map,  4732847, new uint[] {12123, 204});
            Check(map,   423411234, new uint[] {1312, 31});
        }

        [Test]
        public void TestRandom1() { DoRandomTest(13, 7, 1234); }

        [Test]
        public void TestRandom2() { DoRandomTest(32, 7, 1234); }

        /// <summary>
        /// Value width 33 spans two words with a one-bit second word, the case the value mask in
        /// CreateRandomValue handles.
        /// </summary>
        [Test]
        public void TestRandom3() { DoRandomTest(31, 33, 1234); }

        private void DoRandomTest(int keyBits, int valueBits, int seed)
        {
            myKeyBits = keyBits;
            DoRandomTest(new PackedIntToIntMap(keyBits, valueBits), seed);
        }

        /// <summary>
        /// Wraps a single value in a one-word array. This suits maps whose values fit one word,
        /// such as the 11-bit map in Test1.
        /// </summary>
        private void PutAndCheck(PackedIntToIntMap map, uint key, uint value)
        {
            PutAndCheck(map, key, new uint[] { value });
        }

        private void Check(PackedIntToIntMap map, uint key, uint value)
        {
            Check(map, key, new uint[] { value });
        }
    }
}

namespace JetBrains.MelbeTra.Util.Test
{
  [TestFixture]
    public class PluralTest
    {
        [Test]
        public void testPlural1()
        {
            Assert.AreEqual("cats", NounUtil.GetPlural("cat"));
        }

        [Test]
        public void testPlural2()
        {
            Assert.AreEqual("houses", NounUtil.GetPlural("house"));
        }

        [Test]
        public void testPlural3()
        {
            // Pins the current output: a trailing x takes a bare s, while boss below gets es.
            Assert.AreEqual("waxs", NounUtil.GetPlural("wax"));
        }

        [Test]
        public void testPlural4()
        {
            Assert.AreEqual("bosses", NounUtil.GetPlural("boss"));
        }

        [Test]
        public void testPlural5()
        {
            // A y ending becomes ies, and mouse below checks an irregular plural.
            Assert.AreEqual("abilities", NounUtil.GetPlural("ability"));
        }

        [Test]
        public void testPlural6()
        {
            Assert.AreEqual("mice", NounUtil.GetPlural("mouse"));
        }
    }
}
