/*
 * Static array helpers: element-by-element equality for arrays of any element type, plus Add and
 * Remove, which build a new array instead of resizing the one passed in.
 */
using System;

namespace JetBrains.MelbeTra.Util
{
    public static class ArrayUtil
    {
        public static bool Equals(Array array1, Array array2)
        {
            // Elements are compared through object.Equals on their boxed values, so two nulls at
            // the same index count as equal.
            if (array1.Length != array2.Length)
            {
                return false;
            }
            for (int i = 0; i < array1.Length; i++)
            {
                object element1 = array1.GetValue(i);
                object element2 = array2.GetValue(i);
                if (!object.Equals(element1, element2))
                {
                    return false;
                }
            }
            return true;        
        }

        public static T[] Add<T>(T[] array, T element)
        {
            T[] result = new T[array.Length + 1];
            Array.Copy(array, result, array.Length);
            result[array.Length] = element;
            return result;        
        }

        public static T[] Remove<T>(T[] array, T element)
        {
            int index = Array.IndexOf<T>(array, element);
            // When the element is absent, the same array instance is returned rather than a copy.
            if (index < 0)
            {
                return array;
            }

            // Only the first occurrence is dropped: removing 2 from {1,2,3,2} finds index 1,
            // copies the one element before it, then the two elements after it, giving {1,3,2}.
            T[] result = new T[array.Length - 1];
            Array.Copy(array, result, index);
            Array.Copy(array, index + 1, result, index, array.Length - index - 1);
            return result;
        }
    }
}
