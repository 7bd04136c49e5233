/*
 * Maps file system paths to stored objects through a case-insensitive trie whose components are
 * split on the platform directory separator. Most methods first normalize the path with
 * GetPathValue and then call the matching string overload in the base trie. GetPathValue drops a
 * trailing separator and maps the empty path to the root. The child and subtree queries gather
 * their data through a private consumer that skips null entries.
 */
using System.Collections;
using System.IO;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Util
{
	/// <summary>
	/// Provides a mapping from a file system path to a set of objects
	/// </summary>
	public class FileSystemPathTrie : QualifiedNamesTrie 
	{
		public FileSystemPathTrie() : base(true,Path.DirectorySeparatorChar)
		{
		}

		/// <summary>
		/// The indexer passes FullPath unchanged, without the trailing-separator trim, and its
		/// setter overwrites existing data.
		/// </summary>
		public object this[FileSystemPath path]
		{
			get
			{
				return this[path.FullPath];
			}
      
			set
			{
				this[path.FullPath] = value;
			}
		}

		private static string GetPathValue(FileSystemPath fsp)
		{
			// The empty path becomes the empty key, which the base trie treats as its root node.
			if (fsp == FileSystemPath.Empty)
				return string.Empty;
        
			//keep canonical form
			string val = fsp.FullPath;
			// Trimming keeps "dir\" and "dir" on the same node. Without it, splitting "dir\" would
			// produce an extra empty final component.
			if (val[val.Length-1]==Path.DirectorySeparatorChar)
				val = val.Substring(0,val.Length-1);
			return val;
		}

		public object Find(FileSystemPath fsp)
		{
			return Find(GetPathValue(fsp));
		}

		public ITrieNode FindTrieNode(FileSystemPath fsp)
		{
      return FindTrieNode(GetPathValue(fsp));
		}

	  /// <summary>
	  /// Collects data in visit order and drops nulls, so nodes without data add nothing to the
	  /// result.
	  /// </summary>
	  private class MyDataConsumer : IDataConsumer
	  {
      private ArrayList myData = new ArrayList();

	    public void Add(object data)
	    {
        if (data != null)
  	      myData.Add(data);
	    }

	    public ArrayList Data
	    {
        get { return myData; }
	    }
	  }

	  public IList GetChildrenData(FileSystemPath fsp)
		{
      MyDataConsumer consumer = new MyDataConsumer();
			CollectChildrenData(GetPathValue(fsp), consumer);
			return consumer.Data;
		}

		/// <summary>
		/// Returns the data of every descendant of the path at all depths, but not the path's own
		/// data.
		/// </summary>
		public IList GetSubTreeData(FileSystemPath fsp)
		{
			MyDataConsumer consumer = new MyDataConsumer();
			CollectSubTreeData(GetPathValue(fsp), consumer);
			return consumer.Data;
		}

		public void MoveSubtree(FileSystemPath oldPath, FileSystemPath newPath)
		{
      MoveSubtree(GetPathValue(oldPath), GetPathValue(newPath));
		}

		public bool Remove(FileSystemPath fsp)
		{
      return RemoveKey(GetPathValue(fsp));
		}
        
		public bool RemoveSubtree(FileSystemPath fsp)
		{
      return RemoveSubtree(GetPathValue(fsp));
		}

		public void Add(FileSystemPath fsp, object o)
		{
			Add(GetPathValue(fsp), o);
		}

    public TrieEntry[] GetChildren(FileSystemPath fsp)
    {
      return GetChildren(GetPathValue(fsp));
    }

		/// <summary>
		/// Uses FullPath directly and returns the data of the deepest existing node along the path,
		/// or null when even the first component is absent.
		/// </summary>
		public object FindLongestPrefix(FileSystemPath fsp)
		{
			return FindLongestPrefix(fsp.FullPath);
		}

	}
}
