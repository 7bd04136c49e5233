/*
 * Wraps a Dictionary of ints so that reading an absent key returns a sentinel value instead of
 * throwing.
 */
using System.Collections.Generic;

namespace JetBrains.MelbeTra.Util.DataStructures
{
    /// <summary>
    /// A table from int keys to int values. Reading a key that holds nothing gives MissingKeyValue.
    /// </summary>
    public class IntHashTableOfInt
    {
        /// <summary>
        /// A key explicitly set to int.MinValue reads the same as an absent key, and only
        /// ContainsKey tells them apart.
        /// </summary>
        public const int MissingKeyValue = int.MinValue;

        private readonly Dictionary<int, int> myTable;

        public IntHashTableOfInt() : this(16)
        {
        }

        public IntHashTableOfInt(int capacity)
        {
            myTable = new Dictionary<int, int>(capacity);
        }

        public int this[int key]
        {
            get
            {
                int value;
                // For example, after this[5] = 7, this[5] gives 7 and this[6] gives int.MinValue.
                return myTable.TryGetValue(key, out value) ? value : MissingKeyValue;
            }
            // Setting an existing key overwrites its value.
            set { myTable[key] = value; }
        }

        public bool ContainsKey(int key)
        {
            return myTable.ContainsKey(key);
        }

        public void Clear()
        {
            myTable.Clear();
        }
    }
}
