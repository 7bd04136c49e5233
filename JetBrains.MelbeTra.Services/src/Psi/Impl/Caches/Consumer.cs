/*
 * Collects the trie entries handed over by a QualifiedNamesTrie walk. It keeps every type entry
 * but only the first entry for each namespace name, and it flags the owning cache invalid when
 * given a null entry.
 */
using System.Collections;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Psi.Impl.Caches
{
  class Consumer : QualifiedNamesTrie.IDataConsumer
  {
    public Consumer(PersistableCache cache)
    {
      myCache = cache;
    }

    public void Add(object data)
    {
      TrieDataBase trieData = (TrieDataBase) data;
      if (trieData==null)
      {
        // Only the first null marks the cache and asserts; later nulls are dropped silently.
        if (!myCache.Invalid)
        {
          myCache.Invalid = true;
          Logger.Assert(false);
        }
        return;
      }
      if (!trieData.NotNamespace)
      {
        string name = trieData.QualifiedName;
        if (myNames.Contains(name))
          return;
        myNames.Add(name);
      }
      myList.Add(trieData);
    }

    public ICollection Data
    {
      get { return myList; }
    }

    private readonly PersistableCache myCache;
    private ArrayList myList = new ArrayList();
    private HashSet myNames = new HashSet();
  }
}
