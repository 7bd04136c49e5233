/*
 * Turns a list of indexes into fixed-length flags, as a BitArray or a bool array, with the listed
 * indexes set: count 4 and {1,3} give false, true, false, true. Duplicate indexes are harmless; an
 * index at or beyond count throws.
 */
using System.Collections;

namespace JetBrains.MelbeTra.Util
{
    public class BitArrayUtil
    {
        public static BitArray FromSet(short count, short[] values)
        {
            BitArray bitArray = new BitArray(count);
            for (int i = 0; i < values.Length; i ++)
            {
                bitArray.Set(values[i], true);
            }
            return bitArray;
        }

        public static bool[] BoolArrayFromSet(short count, short[] values)
        {
            bool[] bitArray = new bool[count];
            for (int i = 0; i < values.Length; i ++)
            {
                bitArray[values[i]] = true;
            }
            return bitArray;
        }
    }
}
