using System;
using System.Collections;

namespace JetBrains.MelbeTra.Util
{
  /// <summary>
  /// Default implementation of <see cref="IUserDataHolder"/>.
  /// Uses lazy initialization, i.e. internal storage stored in here
  /// is initilized on first access to <see cref="PutData(Key,Object)"/> with
  /// not <c>null</c> value.
  /// </summary>
  //CONTRACT!!!: do not modify this class, it is used by remotable interface implementations. 
  [Serializable]
  public class DefaultUserDataHolderImpl : IUserDataHolder, ICloneable
  {
    /// <summary>
    /// The clone shares no storage with the original: its table starts empty and fills lazily on
    /// its own first PutData.
    /// </summary>
    public virtual Object Clone()
    {
      DefaultUserDataHolderImpl clonedHolder = (DefaultUserDataHolderImpl) MemberwiseClone();
      clonedHolder.hashTable = null;
      return clonedHolder;
    }

    /// <summary>
    /// Passing null removes the key. When the last key goes, the table is dropped, so an empty
    /// holder keeps no Hashtable.
    /// </summary>
    public virtual void PutData(Key key, Object val)
    {
      if (hashTable == null)
      {
        hashTable = new Hashtable(4);
      }

      if (val == null)
      {
        hashTable.Remove(key);
        if (hashTable.Count == 0)
        {
          hashTable = null; // cleanup to prevent memory leaks
        }
      }
      else
      {
        hashTable[key] = val;
      }

    }

    public virtual Object GetData(Key key)
    {
      // The table may be null before the first put or after the last removal, and both cases read
      // as "no data".
      if (hashTable == null || !hashTable.ContainsKey(key))
      {
        return null;
      }
      return hashTable[key];
    }

    /// <summary>
    /// The typed form of IUserDataHolder shares the one table with the untyped calls.
    /// </summary>
    public virtual void PutData<T>(Key<T> key, T val) where T : class
    {
      if (val == null && hashTable == null)
        return;
      if (hashTable == null)
        hashTable = new Hashtable(4);
      if (val != null)
        hashTable[key] = val;
      else
      {
        hashTable.Remove(key);
        if (hashTable.Count == 0)
          hashTable = null;
      }
    }

    public virtual T GetData<T>(Key<T> key) where T : class
    {
      return hashTable == null ? null : (T) hashTable[key];
    }

    private Hashtable hashTable = null;
  }
}
