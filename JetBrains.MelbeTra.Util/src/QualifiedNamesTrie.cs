/*
 * Stores objects under delimited names in a tree where each node holds one name component. "a.b.c"
 * lives three levels below the root, and the empty name is the root itself. Public string methods
 * check the name and treat the empty name specially; otherwise they hand the whole string to a
 * recursive Node method along with a start index. At each level, IndexOf finds the next delimiter,
 * the component between the two positions is looked up as a StringSlice key, and recursion
 * continues past the delimiter. Child tables hash and compare keys with the comparer and hash
 * provider the constructor picks, which is why every Node method that recurses takes the trie.
 */
using System;
using System.Collections;
using System.IO;

namespace JetBrains.MelbeTra.Util
{
  /// <summary>
  /// Trie implementation that maintains its elements in a tree by delimited components.
  /// </summary>
  [Serializable]
  public class QualifiedNamesTrie
  {
    /// <summary>
    /// A shared zero-length result, returned by GetChildren when the name has no node.
    /// </summary>
    public static readonly TrieEntry[] ourEmptyEntries = new TrieEntry[0];
    private readonly char myDelimiter;
    private readonly IComparer myComparer;
    private readonly IHashCodeProvider myHashCodeProvider;
    /// <summary>
    /// The root node; its Data is the value stored under the empty name. RemoveKey and
    /// RemoveSubtree with the empty name replace this node outright.
    /// </summary>
    protected Node myRoot = new Node();

    public interface IDataConsumer
    {
      void Add(object data);
    }

    /// <summary>
    /// Pairs one component name with its node. Key holds only that component, not the full
    /// qualified name.
    /// </summary>
    public class TrieEntry
    {
      private string myKey;
      private Node myNode;

      internal TrieEntry(string key, Node node)
      {
        myKey = key;
        myNode = node;
      }

      public string Key
      {
        get { return myKey; }
      }

      public ITrieNode TrieNode
      {
        get { return myNode; }
      }

      public void Dump(TextWriter to)
      {
        myNode.Dump(to, 0, myKey);
      }
    }

    public interface ITrieNode
    {
      object Data { get; set; }

      TrieEntry[] GetChildren();
      void Accept(ITrieNodeVisitor visitor);

      TrieEntry FindChild(string key);
    }

    public interface ITrieNodeVisitor
    {
      void Visit(ITrieNode trieNode);
    }

    [Serializable]
    protected internal class Node : ITrieNode
    {
      /// <summary>
      /// Shared by all nodes without children, so it must never be written to. This is why each
      /// insert path calls EnsureChildrenMapCreated before adding a child.
      /// </summary>
      public static readonly Hashtable ourEmptyChildren = new Hashtable();
      private object myData;

      /// <summary>
      /// Starts as the shared empty table. The recursive lookups detect a leaf by comparing this
      /// reference against it.
      /// </summary>
      private Hashtable myChildren = ourEmptyChildren;

      public object Data
      {
        get { return myData; }
        set { myData = value; }
      }

      /// <summary>
      /// Walks one component per level. For "a.b.c" from index 0, the delimiter is at 1, so key "a"
      /// is looked up and recursion continues at 2. Next comes key "b", with recursion at 4. With
      /// no delimiter left, the last key "c" runs from index 4 to the end. Returns null as soon as
      /// a component is absent.
      /// </summary>
      public Node FindInChildren(QualifiedNamesTrie trie, string qualifiedName, int startIndex)
      {
        if (myChildren == ourEmptyChildren)
          return null;

        int nextIndex = qualifiedName.IndexOf(trie.myDelimiter, startIndex);
        if (nextIndex == -1)
        {
          StringSlice key = new StringSlice(qualifiedName, startIndex, qualifiedName.Length - startIndex);
          return (Node) myChildren[key];
        }
        else
        {
          StringSlice key = new StringSlice(qualifiedName, startIndex, nextIndex - startIndex);
          Node child = (Node) myChildren[key];
          if (child == null)
            return null;
          return child.FindInChildren(trie, qualifiedName, nextIndex + 1);
        }
      }

      /// <summary>
      /// Descends as far as the components match and returns the deepest node reached, whether or
      /// not it holds data. With only "a.b" added, "a.b.c" yields the node for "a.b", and "a.x"
      /// yields the node for "a".
      /// </summary>
      public Node FindLongestPrefix(QualifiedNamesTrie trie, string qualifiedName, int startIndex)
      {
        if (myChildren == ourEmptyChildren)
          return this;

        int nextIndex = qualifiedName.IndexOf(trie.myDelimiter, startIndex);
        if (nextIndex == -1)
        {
          StringSlice key = new StringSlice(qualifiedName, startIndex, qualifiedName.Length - startIndex);
          Node child = (Node)myChildren[key];
          if (child != null)
            return child;
          else
            return this;
        }
        else
        {
          StringSlice key = new StringSlice(qualifiedName, startIndex, nextIndex - startIndex);
          Node child = (Node) myChildren[key];
          if (child != null)
            return child.FindLongestPrefix(trie, qualifiedName, nextIndex + 1);
          else
            return this;
        }
      }

      /// <summary>
      /// Fetches the child for a key or creates it. Callers must have replaced the shared empty
      /// table before calling this.
      /// </summary>
      private Node GetChild(StringSlice key)
      {
        Node child = (Node) myChildren[key];
        if (child == null)
        {
          child = new Node();
          myChildren[key] = child;
        }

        return child;
      }

      private void EnsureChildrenMapCreated(QualifiedNamesTrie trie)
      {
        // Replaces both the shared empty table and an emptied private one, so a newly created
        // table always uses this trie's comparer and hash provider.
        if (myChildren == ourEmptyChildren || myChildren.Count == 0)
          myChildren = new Hashtable(trie.myHashCodeProvider, trie.myComparer);
      }

      /// <summary>
      /// Attaches an existing node, with its whole subtree, under a single component. Any existing
      /// child with that key is replaced.
      /// </summary>
      internal void AddNodeToChildren(QualifiedNamesTrie trie, String key, Node node)
      {
        EnsureChildrenMapCreated(trie);

        myChildren[new StringSlice(key)] = node;
      }

      internal void RemoveFromChildren(String key)
      {
        myChildren.Remove(new StringSlice(key));
      }

      internal Node FindChildNode(String key)
      {
        return (Node) myChildren[new StringSlice(key)];
      }

      /// <summary>
      /// Creates absent nodes along the path and returns the node for the whole name. Existing
      /// nodes are reused, so adding "a.b" after "a.b.c" reaches the same intermediate nodes.
      /// </summary>
      public Node AddToChildren(QualifiedNamesTrie trie, string qualifiedName, int startIndex)
      {
        EnsureChildrenMapCreated(trie);

        int nextIndex = qualifiedName.IndexOf(trie.myDelimiter, startIndex);
        if (nextIndex == -1)
        {
          StringSlice key = new StringSlice(qualifiedName, startIndex, qualifiedName.Length - startIndex);

          return GetChild(key);
        }
        else
        {
          StringSlice key = new StringSlice(qualifiedName, startIndex, nextIndex - startIndex);
          Node child = GetChild(key);
          return child.AddToChildren(trie, qualifiedName, nextIndex + 1);
        }
      }

      /// <summary>
      /// Removes only the value at the name. A leaf target is unlinked from its parent, while a
      /// target with children keeps its place and only loses its Data. Returns true whenever the
      /// node exists, even if it held no data.
      /// </summary>
      public bool RemoveKey(QualifiedNamesTrie trie, string qualifiedName, int startIndex)
      {
        if (myChildren == ourEmptyChildren)
          return false;

        int nextIndex = qualifiedName.IndexOf(trie.myDelimiter, startIndex);
        if (nextIndex == -1)
        {
          StringSlice key = new StringSlice(qualifiedName, startIndex, qualifiedName.Length - startIndex);
          Node child = (Node) myChildren[key];
          if (child == null)
            return false;

          if (child.myChildren.Count == 0)
            myChildren.Remove(key);
          else
            child.Data = null;
          
          return true;
        }
        else
        {
          StringSlice key = new StringSlice(qualifiedName, startIndex, nextIndex - startIndex);
          Node child = (Node) myChildren[key];
          if (child == null)
            return false;
          return child.RemoveKey(trie, qualifiedName, nextIndex + 1);
        }
      }

      /// <summary>
      /// Unlinks the target node together with all its descendants. Returns false if any component
      /// along the way is absent.
      /// </summary>
      public bool RemoveSubtree(QualifiedNamesTrie trie, string qualifiedName, int startIndex)
      {
        if (myChildren == ourEmptyChildren)
          return false;

        int nextIndex = qualifiedName.IndexOf(trie.myDelimiter, startIndex);
        if (nextIndex == -1)
        {
          StringSlice key = new StringSlice(qualifiedName, startIndex, qualifiedName.Length - startIndex);
          Node child = (Node)myChildren[key];
          if (child == null)
            return false;

          myChildren.Remove(key);
          return true;
        }
        else
        {
          StringSlice key = new StringSlice(qualifiedName, startIndex, nextIndex - startIndex);
          Node child = (Node)myChildren[key];
          if (child == null)
            return false;
          return child.RemoveSubtree(trie, qualifiedName, nextIndex + 1);
        }
      }

      /// <summary>
      /// Passes each direct child's data to the consumer, nulls included, in hash table order.
      /// </summary>
      public void ChildrenData(IDataConsumer consumer)
      {
        if (myChildren == ourEmptyChildren)
          return;

        foreach (Node child in myChildren.Values)
          consumer.Add(child.myData);
      }

      /// <summary>
      /// Works in pre-order: each child's data goes to the consumer before its descendants' data.
      /// The node's own data is not included.
      /// </summary>
      public void SubtreeData(IDataConsumer consumer)
      {
        if (myChildren == ourEmptyChildren)
          return;

        foreach (Node child in myChildren.Values)
        {
          consumer.Add(child.myData);
          child.SubtreeData(consumer);
        }
      }

      /// <summary>
      /// Checks this node first and then descends, returning true at the first node with null Data.
      /// A root without data therefore returns true immediately.
      /// </summary>
      public bool CheckNulls()
      {
        if (myData == null)
          return true;

        if (myChildren == ourEmptyChildren)
          return false;

        foreach (Node child in myChildren.Values)
          if (child.CheckNulls())
            return true;

        return false;
      }

      /// <summary>
      /// Writes one entry per node, indented one space per level of depth and followed by a blank
      /// line. Children appear in hash table order.
      /// </summary>
      public void Dump(TextWriter to, int offset, string key)
      {
        to.Write(new String(' ', offset));
        to.Write("Key = " + key);
        to.Write(" Data = " + myData);
        to.WriteLine();
        to.WriteLine();

        foreach (DictionaryEntry entry in myChildren)
        {
          StringSlice childKey = (StringSlice)entry.Key;
          Node childNode = (Node)entry.Value;
          childNode.Dump(to, offset + 1, childKey.ToString());
        }
      }

      /// <summary>
      /// Each key is a single component converted back to a string.
      /// </summary>
      public TrieEntry[] GetChildren()
      {
        TrieEntry[] entries = new TrieEntry[myChildren.Count];
        int index = 0;
        foreach (DictionaryEntry entry in myChildren)
        {
          StringSlice key = (StringSlice)entry.Key;
          Node value = (Node)entry.Value;

          entries[index++] = new TrieEntry(key.ToString(), value);
        }

        return entries;
      }

      public void Accept(ITrieNodeVisitor visitor)
      {
        visitor.Visit(this);
      }

      /// <summary>
      /// The key is looked up as one component and is not split on the delimiter.
      /// </summary>
      public TrieEntry FindChild(string key)
      {
        Node node = (Node)myChildren[new StringSlice(key)];
        if (node == null)
          return null;

        return new TrieEntry(key, node);
      }
    }


    /// <summary>
    /// By default, keys are dot-delimited and case-sensitive.
    /// </summary>
    public QualifiedNamesTrie()
    {
      myDelimiter = '.';
      myComparer = StringSliceHelper.Instance;
      myHashCodeProvider = StringSliceHelper.Instance;
    }

    /// <summary>
    /// ignoreCase selects the case-insensitive slice helper for both hashing and comparing, so
    /// "Dir" and "dir" share a node.
    /// </summary>
    public QualifiedNamesTrie(bool ignoreCase, char delimiter)
    {
      myDelimiter = delimiter;
      if (ignoreCase)
      {
        myComparer = CaseInsenstitiveStringSliceHelper.Instance;
        myHashCodeProvider = CaseInsenstitiveStringSliceHelper.Instance;
      }
      else
      {
        myComparer = StringSliceHelper.Instance;
        myHashCodeProvider = StringSliceHelper.Instance;
      }
    }

    /// <summary>
    /// null is the only invalid name; the empty name is allowed and means the root.
    /// </summary>
    private bool IsValid(string qualification)
    {
      return qualification != null;
    }

    /// <summary>
    /// A non-overwriting add: a second add at a name that already has data asserts and returns
    /// false.
    /// </summary>
    public bool Add(string qualification, object data)
    {
      return Add(qualification, data, false);
    }

    public object this[string qualification]
    {
      get { return Find(qualification); }
      // The setter overwrites existing data. The getter returns null both for an absent name and
      // for a node without data.
      set { Add(qualification, value, true); }
    }

    private bool Add(string qualification, object data, bool overwrite)
    {
      Logger.Assert(IsValid(qualification));

      bool result = false;
      // The root keeps its first value; a later add with different data only triggers the
      // assertion. This branch returns false even when it stored the value.
      if (qualification.Length == 0)
      {
        if (myRoot.Data == null)
        {
          myRoot.Data = data;
        }
        Logger.Assert(myRoot.Data.Equals(data), string.Format("Root {0}, actual {1}", myRoot.Data, data));
        return result;
      }

      Node node = myRoot.AddToChildren(this, qualification, 0);
      // A node with null Data counts as free, so storing null and then adding again succeeds.
      if (overwrite || node.Data == null)
      {
        node.Data = data;
        return true;
      }
      else
      {
        Logger.Assert(false, "Attempted to add a duplicate key");
        return false;
      }
    }

    private Node FindNode(string qualification)
    {
      Logger.Assert(IsValid(qualification));

      if (qualification.Length == 0)
        return myRoot;
      
      return myRoot.FindInChildren(this, qualification, /*startIndex*/ 0);
    }

    private Node FindLongestPrefixNode(string qualification)
    {
      Logger.Assert(IsValid(qualification));

      if (qualification.Length == 0)
        return myRoot;

      return myRoot.FindLongestPrefix(this, qualification, /*startIndex*/ 0);
    }

    public ITrieNode FindTrieNode(string qualification)
    {
      return FindNode(qualification);
    }

    public object Find(string qualification)
    {
      Node node = FindNode(qualification);
      if (node != null)
        return node.Data;
      return null;
    }

    public object FindLongestPrefix(string qualification)
    {
      Node node = FindLongestPrefixNode(qualification);
      // The root is excluded, so a name whose first component matches nothing gives null instead
      // of the empty name's data.
      if (node != myRoot)
        return node.Data;
      return null;
    }

    /// <summary>
    /// Splits at the last delimiter: "a.b.c" gives childName "c" and the node for "a.b". A name
    /// without a delimiter gives the root. Returns null if the parent path does not exist.
    /// </summary>
    private Node FindParentNode(string qualifiedName, out string childName)
    {
      int last = qualifiedName.LastIndexOf(myDelimiter);

      if (last == -1)
      {
        childName = qualifiedName;
        return myRoot;
      }
           
      childName = qualifiedName.Substring(last + 1);
      return FindNode(qualifiedName.Substring(0, last));
    }

    /// <summary>
    /// Relinks the node object itself, so its data and descendants move with it. Nothing happens if
    /// either parent is absent or the old name has no node. The new parent is not created, and a
    /// child already at the new name is replaced.
    /// </summary>
    public void MoveSubtree(string oldQualifiedName, string newQualifiedName)
    {
      string oldChildName;
      Node oldParentNode = FindParentNode(oldQualifiedName, out oldChildName);
      string newChildName;
      Node newParentNode = FindParentNode(newQualifiedName, out newChildName);
      if (oldParentNode == null || newParentNode == null)
        return;

      Node oldChildNode = oldParentNode.FindChildNode(oldChildName);
      if (oldChildNode == null)
        return;

      oldParentNode.RemoveFromChildren(oldChildName);
      newParentNode.AddNodeToChildren(this, newChildName, oldChildNode);
    }

    public TrieEntry[] GetChildren(string qualification)
    {
      Node node = FindNode(qualification);
      if (node != null)
        return node.GetChildren();
      else
        return ourEmptyEntries;
    }


    /// <summary>
    /// Covers direct children only; for an unknown name the consumer receives nothing.
    /// </summary>
    public void CollectChildrenData(string qualification, IDataConsumer consumer)
    {
      Node node = FindNode(qualification);
      if (node != null)
        node.ChildrenData(consumer);
    }

    public void CollectSubTreeData(string qualification, IDataConsumer consumer)
    {
      Node node = FindNode(qualification);
      if (node == null)
        return;
      node.SubtreeData(consumer);
    }

    public bool RemoveKey(string qualification)
    {
      Logger.Assert(IsValid(qualification));

      // The empty name clears the whole trie, not just the root's data. The result says whether
      // the root held data.
      if (qualification.Length == 0)
      {
        bool result = (myRoot.Data != null);
        myRoot = new Node();
        return result;
      }
      return myRoot.RemoveKey(this, qualification, 0);
    }

    public bool RemoveSubtree(string qualification)
    {
      Logger.Assert(IsValid(qualification));

      if (qualification.Length == 0)
      {
        bool result = (myRoot.Data != null);
        myRoot = new Node();
        return result;
      }
      return myRoot.RemoveSubtree(this, qualification, 0);
    }

    public bool CheckNulls()
    {
      return myRoot.CheckNulls();
    }

    public void Dump(TextWriter to)
    {
      myRoot.Dump(to, 0, "");
    }
  }
}
