/*
 * Interns strings made by substring and join operations, and maps dotted symbols to integer codes.
 * StringCache keeps one table from a 32-bit hash to a weakly held list of weakly held strings. A
 * processor hashes the result before building it, searches that bucket for an equal live string
 * and builds and stores a new one only on a miss. StringPool splits each symbol at its last dot,
 * codes the prefix recursively and stores the pair of prefix code and suffix, so shared prefixes
 * are stored once.
 */
namespace JetBrains.MelbeTra.Util
{
  using System;
  using System.Collections;
  using System.Runtime.Serialization;
  using JetBrains.DataStructures;

  public class StringCache
  {
    /// <summary>
    /// Keeps one reusable action object per operation. The protected methods load the call's
    /// arguments into the action's fields and run it under a lock on this processor. The fields are
    /// shared mutable state, so two unlocked callers could overwrite each other's arguments before
    /// Action reads them.
    /// </summary>
    private class StringProcessorBase
    {
      public StringProcessorBase(StringCache cache)
      {
        mySubstringAction = new SubstringAction(cache);
        myCombineAction = new CombineAction(cache);
      }

      /// <summary>
      /// hashCode must be the concrete processor's hash of s[start..start+len), because it selects
      /// the bucket that Compare then searches.
      /// </summary>
      protected string Substring(string s, int start, int len, int hashCode)
      {
        string s1;
        lock (this)
        {
          mySubstringAction.S = s;
          mySubstringAction.Start = start;
          mySubstringAction.Len = len;
          mySubstringAction.HashCode = hashCode;
          s1 = mySubstringAction.Action();
        }
        return s1;
      }

      protected string Combine(string s1, string s2, char delim, int hashCode)
      {
        string s;
        lock (this)
        {
          myCombineAction.S1 = s1;
          myCombineAction.S2 = s2;
          myCombineAction.Delim = delim;
          myCombineAction.HashCode = hashCode;
          s = myCombineAction.Action();
        }
        return s;
      }
      /// <summary>
      /// Template for a cached operation. Compare tests a cached string against the pending result
      /// without building it, and DoAction builds the result on a miss.
      /// </summary>
      private abstract class BaseAction
      {
        public BaseAction(StringCache cache)
        {
          myCache = cache;
        }

        public int HashCode
        {
          get { return myHashCode; }
          set { myHashCode = value; }
        }

        public string Action()
        {
          // cache access

          EquableWeakReference weakArray = (EquableWeakReference) myCache.myStringCache[HashCode];
          // A missing table entry and a list whose weak reference no longer yields it both give
          // null here; either way a new list is started below.
          ArrayList array = weakArray == null ? null : (ArrayList) weakArray.Target;
          if (array != null)
          {
            // if array exists, find the matching string
            ArrayList toClean = null;
            foreach (CacheWeakReference weak in array)
            {
              string s = weak.String;
              if (s == null)
              {
                if (toClean == null)
                  toClean = new ArrayList();
                // Dead entries are only gathered here and removed after the scan, because removing
                // from an ArrayList inside its foreach makes the enumerator throw.
                toClean.Add(weak);
              }
              else
              {
                // A match returns the cached instance, so equal results share one string object;
                // dead entries found so far are cleaned first.
                if (Compare(s))
                {
                  if (toClean != null)
                    myCache.Clean(array, toClean);
                  return s;
                }
              }
            }
            if (toClean != null)
              myCache.Clean(array, toClean);
          }
          else
          {
            // if not exists, create it
            array = new ArrayList();
            // Overwrites any entry for this hash, including one whose list was reclaimed.
            myCache.myStringCache[HashCode] = new EquableWeakReference(array);
          }

          // cache miss
          string s1 = DoAction();
          // put AddtoCache
          array.Add(new CacheWeakReference(s1, array));
          // Later calls whose content matches get this same instance back while it stays alive.
          return s1;
        }
        protected abstract bool Compare(string s1);
        protected abstract string DoAction();

        private readonly StringCache myCache;
        private int myHashCode;
      }

      private class SubstringAction : BaseAction
      {
        public SubstringAction(StringCache cache) : base(cache)
        {
        }

        public string S
        {
          get { return myS; }
          set { myS = value; }
        }
        public int Start
        {
          get { return myStart; }
          set { myStart = value; }
        }
        public int Len
        {
          get { return myLen; }
          set { myLen = value; }
        }

        /// <summary>
        /// Ordinal comparison of the range [Start, Start+Len) against the whole cached string.
        /// The cached string must be exactly Len characters long, so a longer cached string with
        /// the same prefix does not match.
        /// </summary>
        protected override bool Compare(string s1)
        {
          return s1.Length == myLen && string.Compare(myS, myStart, s1, 0, myLen) == 0;
        }

        /// <summary>
        /// Runs only after every live entry in the bucket has failed Compare.
        /// </summary>
        protected override string DoAction()
        {
          return myS.Substring(myStart, myLen);
        }                

        private string myS;
        private int myStart;
        private int myLen;
      }

      private class CombineAction : BaseAction
      {
        public CombineAction(StringCache cache) : base(cache)
        {
        }

        public string S1
        {
          get { return myS1; }
          set { myS1 = value; }
        }
        public string S2
        {
          get { return myS2; }
          set { myS2 = value; }
        }
        public char Delim
        {
          get { return myDelim; }
          set { myDelim = value; }
        }

        /// <summary>
        /// Walks s1 against myS1, the delimiter and myS2 in order without concatenating, so a hit
        /// allocates nothing. The length check comes first, so get_from stays inside s1. Example:
        /// S1 "ab", S2 "c" and Delim '.' match only the four-character "ab.c".
        /// </summary>
        protected override bool Compare(string s1)
        {
          int cmb_len = s1.Length;
          int left_len = myS1.Length;
          int right_len = myS2.Length;
          if (cmb_len != left_len + right_len + 1) return false;
          int get_from = 0;
          for (int i = 0; i < left_len; i++)
          {
            if (s1[get_from] != myS1[i]) return false;
            get_from++;
          }
          if (s1[get_from] != myDelim) return false;
          get_from++;
          for (int i = 0; i < right_len; i++)
          {
            if (s1[get_from] != myS2[i]) return false;
            get_from++;
          }
          return true;
        }

        protected override string DoAction()
        {
          return myS1 + myDelim + myS2;
        }

        private string myS1;
        private string myS2;
        private char myDelim;
      }

      private SubstringAction mySubstringAction;
      private CombineAction myCombineAction;
    }

    private class StringProcessor : StringProcessorBase, IStringProcessor
    {
      public StringProcessor(StringCache cache) : base(cache)
      {
      }
      /// <summary>
      /// Starts at 5381, then for each character multiplies by 33 through shift-and-add and XORs in
      /// the character; uint arithmetic wraps on overflow in the default unchecked context.
      /// Example: "a" gives 5381*33 ^ 97 = 177573 ^ 97 = 177604.
      /// </summary>
      private int GetHashCode(string s, int start, int len)
      {
        uint hash = 5381;
        for (int i = start; i < start + len; i++)
        {
          hash = ((hash << 5) + hash) ^ s[i];
        }
        return (int)hash;
      }
      /// <summary>
      /// Folds s1, then delim, then s2 in the same order as the range overload, so a join hashes
      /// like the joined text. A Combine result and a Substring with the same characters land in
      /// one bucket, and both Compare methods check content, so either call can return the other's
      /// cached string.
      /// </summary>
      private int GetHashCode(string s1, string s2, char delim)
      {
        uint hash = 5381;
        int l1 = s1.Length;
        for (int i = 0; i < l1; i++)
        {
          hash = ((hash << 5) + hash) ^ s1[i];
        }
        hash = ((hash << 5) + hash) ^ delim;
        int l2 = s2.Length;
        for (int i = 0; i < l2; i++)
        {
          hash = ((hash << 5) + hash) ^ s2[i];
        }
        return (int)hash;
      }

      public string Substring(string s, int start, int len)
      {
        int hashCode = GetHashCode(s, start, len);
        return Substring(s, start, len, hashCode);
      }
      public string Substring(string s, int start)
      {
        // Takes the rest of s from start; start equal to s.Length gives a zero-length range.
        return Substring(s, start, s.Length - start);
      }

      public string Combine(string s1, string s2, char delim)
      {
        // An empty side returns the other string as is, without the delimiter or the cache:
        // Combine("", "x", '.') is "x", not ".x".
        if (s1 == string.Empty) return s2;
        if (s2 == string.Empty) return s1;
        int hashCode = GetHashCode(s1, s2, delim);
        return Combine(s1, s2, delim, hashCode);
      }

      /// <summary>
      /// Returns the text after the last delim, or s1 itself when there is none: "a.b.c" gives "c".
      /// LastSplittedPrefix returns the text before it, "a.b", or null when there is no delim.
      /// </summary>
      public string LastSplitted(string s1, char delim)
      {
        int i = s1.LastIndexOf(delim);
        if (i == -1)
          return s1;
        return Substring(s1, i+1);
      }
      public string LastSplittedPrefix(string s, char delim)
      {
        int i = s.LastIndexOf(delim);
        if (i == -1)
          return null;
        return Substring(s, 0, i);
      }

    }
    /// <summary>
    /// Same operations, but each character and the delimiter are lowercased with char.ToLower
    /// before hashing. Texts that differ only in case therefore share a bucket, and the actions'
    /// Compare still decides which cached string matches.
    /// </summary>
    private class CaseInsensitiveStringProcessor : StringProcessorBase, IStringProcessor
    {
      public CaseInsensitiveStringProcessor(StringCache cache) : base(cache)
      {
      }
      private int GetHashCode(string s, int start, int len)
      {
        uint hash = 5381;
        for (int i = start; i < start + len; i++)
        {
          hash = ((hash << 5) + hash) ^ char.ToLower(s[i]);
        }
        return (int)hash;
      }
      private int GetHashCode(string s1, string s2, char delim)
      {
        uint hash = 5381;
        int l1 = s1.Length;
        for (int i = 0; i < l1; i++)
        {
          hash = ((hash << 5) + hash) ^ char.ToLower(s1[i]);
        }
        hash = ((hash << 5) + hash) ^ char.ToLower(delim);
        int l2 = s2.Length;
        for (int i = 0; i < l2; i++)
        {
          hash = ((hash << 5) + hash) ^ char.ToLower(s2[i]);
        }
        return (int)hash;
      }

      public string Substring(string s, int start, int len)
      {
        int hashCode = GetHashCode(s, start, len);
        return Substring(s, start, len, hashCode);
      }
      public string Substring(string s, int start)
      {
        return Substring(s, start, s.Length - start);
      }

      public string Combine(string s1, string s2, char delim)
      {
        if (s1 == string.Empty) return s2;
        if (s2 == string.Empty) return s1;
        int hashCode = GetHashCode(s1, s2, delim);
        return Combine(s1, s2, delim, hashCode);
      }

      public string LastSplitted(string s1, char delim)
      {
        int i = s1.LastIndexOf(delim);
        if (i == -1)
          return s1;
        return Substring(s1, i + 1);
      }
      public string LastSplittedPrefix(string s, char delim)
      {
        int i = s.LastIndexOf(delim);
        if (i == -1)
          return null;
        return Substring(s, 0, i);
      }
    }

    /// <summary>
    /// Bucket entry holding its string weakly; Action treats a null String as a dead entry and
    /// cleans it out.
    /// </summary>
    private class CacheWeakReference : EquableWeakReference
    {
      public CacheWeakReference(string target, ArrayList list) : base(target)
      {
        myList = list;
      }
      public string String
      {
        get { return (string)Target; }
      }

      // just to forbid ArrayList warning
      public object RemoveWarningDummy()
      {
        return myList;
      }

      private ArrayList myList;
    }

    /// <summary>
    /// Each processor created here shares this cache's table with every other processor created
    /// from it.
    /// </summary>
    public IStringProcessor CreateStringProcessor(bool ignoreCase)
    {
      if (ignoreCase)
        return new CaseInsensitiveStringProcessor(this);
      else
        return new StringProcessor(this);
    }

    /// <summary>
    /// Removes the listed dead entries from one bucket's list; Action calls it after its scan.
    /// </summary>
    private void Clean(ArrayList lst, ArrayList toClean)
    {
      foreach (CacheWeakReference weak in toClean)
        lst.Remove(weak);
    }
    /// <summary>
    /// Keyed by the processors' hash values; each value is a weak reference to that hash's list of
    /// CacheWeakReference entries.
    /// </summary>
    private IntHashTable myStringCache = new IntHashTable(65535);
  }

  /// <summary>
  /// Two-way map between dotted symbols and int codes. Code 0 stands for the empty string. New
  /// codes start at 1 and grow by one, so after n distinct keys both tables hold n entries and
  /// myStringCount is n + 1, the rule checked around serialization.
  /// </summary>
  [Serializable]
  public class StringPool: ISerializable, IDisposable
  {
    /// <summary>
    /// Key for a dotted symbol: i is the code of the text before the last dot and s is the text
    /// after it. Equals and GetHashCode compare by value, so a freshly built pair finds the stored
    /// one.
    /// </summary>
    [Serializable]
    private class IntStringPair
    {
      public readonly int i;
      public readonly string s;
      public IntStringPair( int i, string s )
      {
        this.i = i; this.s = s;
      }

      public override int GetHashCode()
      {
        return i + s.GetHashCode();
      }
      
      public override bool Equals(object obj)
      {
        if (!(obj is IntStringPair)) return false;
        IntStringPair b = (IntStringPair)obj;
        return i == b.i && s == b.s;
      }
    }
    
    public StringPool()
    {
      myIndexToString = new Hashtable();
      myStringToIndex = new Hashtable();
      // Starts at 1 because GetCode and GetSymbol handle 0 without consulting the tables.
      myStringCount = 1;
    }

    /// <summary>
    /// Case-sensitive processor over a private cache; GetCode uses it to split symbols and
    /// GetSymbol to join them. As a field initializer it also runs in the serialization
    /// constructor.
    /// </summary>
    protected IStringProcessor myStringProcessor = (new StringCache()).CreateStringProcessor(false);

    /// <summary> Quick cache mode may eventually lead to OutOfMemory on large projects. Use this mode on
    /// your own risk! </summary>
    public bool QuickSearch
    {
      get { return (myIndexToStringCache != null); }
      set 
      {        
        // Switching on when already on keeps the existing entries; switching off drops both
        // caches.
        if (value)
        {
          if (myIndexToStringCache != null) 
            return;
          myIndexToStringCache = new Hashtable();
          myStringToIndexCache = new Hashtable();
        }
        else
        {
          myIndexToStringCache = null;
          myStringToIndexCache = null;
        }
      }
    }

    /// <summary>
    /// Hashtable's indexer gives null for a missing key, which marks the key as new. A new key gets
    /// count in both directions, and count advances through the ref. Example: with count 5, an
    /// unseen key gets 5 and count becomes 6.
    /// </summary>
    protected int ToInt(Hashtable data, Hashtable reverseData, object key, ref int count)
    {
      object val = data[key];
      if (val == null)
      {
        {
          data[key] = count;
          reverseData[count] = key;
          return count++;
        }
      }
      return (int)val;
    }
                
    /// <summary>
    /// Example on a fresh pool: "a.b.c" first codes "a.b", which codes "a" as 1 and stores (1, "b")
    /// as 2, then stores (2, "c") as 3 and returns 3. A later "a.d" reuses code 1.
    /// </summary>
    public int GetCode( string symbol )
    {
      if (symbol == string.Empty) return 0;
      Logger.Assert(symbol != null);
      {
        object cachedValue;
        if (QuickSearch) 
        {
          cachedValue = myStringToIndexCache[symbol];
          if (cachedValue != null) return (int)cachedValue;
        }
        int pos = symbol.LastIndexOf('.');
        // Undotted symbols return here, so only dotted symbols reach the QuickSearch cache write
        // below.
        if (pos == -1) return ToInt(myStringToIndex, myIndexToString, symbol, ref myStringCount);
        string subSymbol = myStringProcessor.Substring(symbol, 0, pos);
        var suffix = myStringProcessor.Substring(symbol, pos+1);
        int subCode = GetCode(subSymbol);
        IntStringPair key = new IntStringPair(subCode, suffix);
        int retVal = ToInt(myStringToIndex, myIndexToString, key, ref myStringCount);
        if (QuickSearch) myStringToIndexCache[symbol] = retVal;
        return retVal;
      }
    }
    
    /// <summary>
    /// Reverses GetCode: a pair entry rebuilds its prefix recursively and joins the suffix with
    /// '.', so code 3 above yields "a.b" + "." + "c". Plain string entries go into the QuickSearch
    /// cache, while joined results are returned without caching. A code found in neither table
    /// returns null.
    /// </summary>
    public virtual string GetSymbol(int code) 
    {
      if (code == 0) return string.Empty;
      object cachedValue;
      if (QuickSearch) 
      {
        cachedValue = myIndexToStringCache[code];
        if (cachedValue != null) return (string)cachedValue;
      }      
      cachedValue = myIndexToString[code];
      if (cachedValue is IntStringPair)
      {
        IntStringPair pair = (IntStringPair)cachedValue;
        var s = GetSymbol(pair.i);
        return myStringProcessor.Combine(s, pair.s, '.');
      }
      if (QuickSearch) myIndexToStringCache[code] = cachedValue;
      return (string)cachedValue;
    }
    
    /// <summary>
    /// Copies the table references and the counter, so both pools then work on the same table
    /// objects; the QuickSearch caches and the processor stay as they were.
    /// </summary>
    public void SetDataFrom(StringPool pool) 
    {
      myIndexToString = pool.myIndexToString;
      myStringToIndex = pool.myStringToIndex;
      myStringCount   = pool.myStringCount;
    }

    /// <summary>
    /// Writes the table as two parallel arrays under name + "0" for keys and name + "1" for values,
    /// such as "A0" and "A1". LoadHashtable reads the same names and re-adds the pairs by position,
    /// and Hashtable.Add throws on a duplicate key.
    /// </summary>
    protected void SaveHashtable(SerializationInfo info, string name, Hashtable table)
    {
      int Count = table.Count;
      System.Object[] Keys = new System.Object[Count];
      System.Object[] Values = new System.Object[Count];

      int i = 0;
      foreach (DictionaryEntry entry in table)
      {
        System.Object key = entry.Key;
        System.Object value = entry.Value;
          
        Logger.Assert(key != null && value != null);
        Keys[i] = key;
        Values[i] = value;
        i++;
      }

      info.AddValue(name + "0", Keys);
      info.AddValue(name + "1", Values);
    }

    protected void LoadHashtable(SerializationInfo info, string name, Hashtable table)
    {    
      System.Object[] Keys = (System.Object[]) info.GetValue(name+"0", typeof(System.Object[]));
      System.Object[] Values = (System.Object[]) info.GetValue(name+"1", typeof(System.Object[]));

      for (int i = 0; i < Keys.Length; i++)
      {
        System.Object key = Keys[i];
        System.Object value = Values[i];

        Logger.Assert(key != null && value != null);
        table.Add(key, value);
      }

    }

    //Serialization
    public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      Logger.Assert(myIndexToString.Count == myStringCount-1 && myStringToIndex.Count == myStringCount-1);

      SaveHashtable(info, "A", myIndexToString);
      SaveHashtable(info, "B", myStringToIndex);
      info.AddValue("C", myStringCount);
    }

    /// <summary>
    /// Reads the counter first to presize both tables, then loads them under the names
    /// GetObjectData wrote.
    /// </summary>
    protected StringPool(SerializationInfo info, StreamingContext context)
    {
      myStringCount = info.GetInt32("C");
      
      myIndexToString = new Hashtable(myStringCount);
      myStringToIndex = new Hashtable(myStringCount);

      LoadHashtable(info, "A", myIndexToString);
      LoadHashtable(info, "B", myStringToIndex);        

      Logger.Assert(myIndexToString.Count == myStringCount-1 && myStringToIndex.Count == myStringCount-1);
    }

    private const string INDEX_TO_STRING = "A";

    private const string STRING_TO_INDEX = "B";
    
    private const string STRING_COUNT    = "C";
    
    private Hashtable myIndexToString;
    
    private Hashtable myStringToIndex;
    
    private int myStringCount;

    /// <summary>
    /// GetObjectData does not write the QuickSearch caches, so a deserialized pool starts with
    /// QuickSearch off.
    /// </summary>
    private Hashtable myIndexToStringCache = null;

    private Hashtable myStringToIndexCache = null;

    /// <summary>
    /// Nulls every table and the processor and sets the counter to -1, so a later GetCode or
    /// GetSymbol call that needs a table fails.
    /// </summary>
    public virtual void Dispose()
    {
      myIndexToString = null;
      myIndexToStringCache = null;
      myStringCount = -1;
      myStringToIndex = null;
      myStringToIndexCache = null;
      myStringProcessor = null;
    }
  }
}
