/*
 * Static helpers for Hashtable: a multimap add that keeps an ArrayList of values per key, a bulk
 * copy of entries, and removal of a set of keys.
 */
using System;
using System.Collections;

namespace JetBrains.MelbeTra.Util {
  public class HashtableUtil {
  
    /// <summary>
    /// Returns false, changing nothing, when any argument is null or, with checkContains, when the
    /// value is already in the key's list. Otherwise it creates the list on first use and appends
    /// the value.
    /// </summary>
    public static bool Add(Hashtable dataToArrayListMap, object key, object newData, bool checkContains) {
      if (dataToArrayListMap == null || key == null || newData == null) {
        return false;
      }
      object res = dataToArrayListMap[key];
      ArrayList ar;
      if (res != null) {
        ar = (ArrayList)res;
        if (checkContains && (ar.Contains(newData))) {
          return false;
        }
      } else {
        ar = new ArrayList();
        dataToArrayListMap[key] = ar;
      }
      ar.Add(newData);
      return true;
    }

    public static void Append(Hashtable hashToUpdate, Hashtable hashToAppend, bool checkContains) {
      foreach(DictionaryEntry entry in hashToAppend) {
        if (checkContains && hashToUpdate.ContainsKey( entry.Key))
          continue;

        // Without checkContains, a key already present makes Hashtable.Add throw.
        hashToUpdate.Add(entry.Key, entry.Value);
      }
    }

    public static void RemoveKeys(Hashtable hashToUpdate, ICollection keys) {
      foreach(object key in keys) {
        if (hashToUpdate.ContainsKey(key)) {
          hashToUpdate.Remove(key);
        }
      }
    }
  }
}
