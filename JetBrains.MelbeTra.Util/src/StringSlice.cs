/*
 * Represents a substring as a source string plus a start and a length, so a range of a larger
 * string can serve as a key without being copied. The two helper classes supply hash and equality
 * for such slices, one exact and one ignoring case, for use as a Hashtable's IHashCodeProvider and
 * IComparer. ToString copies the range out only when asked.
 */
using System;
using System.Collections;
using System.Globalization;

namespace JetBrains.MelbeTra.Util
{
    public class StringSlice
    {
        /// <summary>
        /// These fields are public and mutable, so changing them on a slice already used as a
        /// Hashtable key changes its hash and strands the entry.
        /// </summary>
        public string String;
        public int Start;
        public int Length;

        public override string ToString()
        {
            return String.Substring(Start, Length);
        }

        public StringSlice(string s)
        {
            String = s;
            Start = 0;
            Length = s.Length;
        }

        public StringSlice(string s, int start, int length)
        {
            String = s;
            Start = start;
            Length = length;
        }
    }

    public class StringSliceHelper : IHashCodeProvider, IComparer
    {
        public int GetHashCode(object obj)
        {
            StringSlice slice = (StringSlice) obj;
            uint hash = 5381;
            int end = slice.Start + slice.Length;
            for (int i = slice.Start; i < end; i++)
            {
                // Each step multiplies by 33 through a shift and an add, then XORs in the
                // character. For the one-character slice "a", 5381 * 33 = 177573, and XOR 97 gives
                // 177604. Only the slice's own characters count, so equal text at different
                // offsets hashes alike.
                hash = ((hash << 5) + hash) ^ slice.String[i];
            }
            return (int) hash;
        }

        public int Compare(object x, object y)
        {
            StringSlice sx = (StringSlice) x;
            StringSlice sy = (StringSlice) y;
            int l1 = sx.Length;
            int l2 = sy.Length;
            // Returns 0 only for equal length and identical characters and -1 otherwise, so it
            // serves as an equality test for a Hashtable, not as an ordering.
            if (l1 != l2)
            {
                return -1;
            }
            l1 += sx.Start;
            for (int i = sx.Start, j = sy.Start; i < l1; ++i, ++j)
            {
                if (sx.String[i] != sy.String[j])
                {
                    return -1;
                }
            }
            return 0;
        }

        public static readonly StringSliceHelper Instance = new StringSliceHelper();
    }

    public class CaseInsenstitiveStringSliceHelper : IHashCodeProvider, IComparer
    {
        public int GetHashCode(object obj)
        {
            StringSlice slice = (StringSlice) obj;
            uint hash = 5381;
            int end = slice.Start + slice.Length;
            for (int i = slice.Start; i < end; i++)
            {
                // Lowercasing with the invariant culture in both the hash and the comparison keeps
                // them consistent, so "AB" and "ab" hash the same and compare equal.
                hash = ((hash << 5) + hash) ^ Char.ToLower(slice.String[i], CultureInfo.InvariantCulture);
            }
            return (int) hash;
        }

        public int Compare(object x, object y)
        {
            StringSlice sx = (StringSlice) x;
            StringSlice sy = (StringSlice) y;
            int l1 = sx.Length;
            int l2 = sy.Length;
            if (l1 != l2)
            {
                return -1;
            }
            l1 += sx.Start;
            for (int i = sx.Start, j = sy.Start; i < l1; ++i, ++j)
            {
                if (Char.ToLower(sx.String[i], CultureInfo.InvariantCulture) != Char.ToLower(sy.String[j], CultureInfo.InvariantCulture))
                {
                    return -1;
                }
            }
            return 0;
        }

        public static readonly CaseInsenstitiveStringSliceHelper Instance = new CaseInsenstitiveStringSliceHelper();
    }
}
