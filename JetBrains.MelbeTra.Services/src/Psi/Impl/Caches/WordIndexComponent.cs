/*
 * Builds an index from word hash codes to the project files that contain them. Each file is lexed
 * with a wrapper that records the hash of every identifier and keyword token. When a solution
 * opens, a file is restored from the persisted image if that image is current and is rescanned
 * otherwise. Later edits and added files are only queued as dirty, and each query first rescans
 * the dirty set under a lock. Queries hash the word and return the files listed under that code,
 * so words with equal hashes share a list.
 */
using System.Collections;
using JetBrains.MelbeTra.Util;
using Lexing = JetBrains.MelbeTra.Lexing;
using JetBrains.DataStructures;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Psi.Caches;

namespace JetBrains.MelbeTra.Psi.Impl.Caches
{
	class WordIndexComponent : PersistableCache
	{
		private static IProjectItem[] EMPTY_ARRAY = new IProjectItem[0];

		public WordIndexComponent(ISolution solution): base(solution) {}

		/// <summary>
		/// Passes every call to a lexer that drops the tokens the C# language service says to skip.
		/// On each Advance it also records the hash of the current identifier or keyword, once per
		/// distinct code, in first-seen order.
		/// </summary>
		private class WordCollectingLexer: Lexing.ILexer
		{
			private Lexing.ILexer myLexer;
			private IntHashTable myWordCodes = new IntHashTable(32);
			private IntArrayList myWordCodesList = new IntArrayList();
			public WordCollectingLexer(Lexing.ILexer lexer)
			{
				myLexer = new Lexing.FilteringLexer(lexer,
					new Lexing.TokenFilter(LanguageService.GetLanguageService(LanguageType.CSHARP).SkipToken));
			}
			public void Start() 
			{
				myLexer.Start();
			}
			public void Start(int startOffset, int endOffset, short state)
			{
				myLexer.Start(startOffset, endOffset, state);
			}
			public void Advance() 
			{
				// The token is read before moving on, so Start must come first, and each token is
				// recorded by the Advance that leaves it.
				short tokenType = TokenType;
				if (tokenType == Lexing.CSharpTokenType.IDENTIFIER || 
				  Lexing.CSharpTokenType.IsKeyword(tokenType))
				{
					int startOffset = myLexer.TokenStart;
					int hashCode = WordIndexHashCode.Calculate(myLexer.Buffer, startOffset, myLexer.TokenEnd - startOffset);
					if (!myWordCodes.ContainsKey(hashCode)) 
					{
						myWordCodes.Add(hashCode, null);
						myWordCodesList.Add(hashCode);
					}
				}				
				myLexer.Advance();
			}
			public short TokenType
			{
				get { return myLexer.TokenType; }
			}
			public int TokenStart
			{
				get { return myLexer.TokenStart; }
			}
			public int TokenEnd
			{
				get { return myLexer.TokenEnd; }
			}
			public char[] Buffer
			{
				get { return myLexer.Buffer; }
			}
			public short LexerState
			{
				get { return myLexer.LexerState; }
			}
			public object SaveState() 
			{
				return myLexer.SaveState();
			}
			public void RestoreState(object pos) 
			{
				myLexer.RestoreState(pos);
			}			
			public IntArrayList GetWordHashCodes()
			{
				return myWordCodesList;
			}
		}

  	/// <summary>
  	/// myDirtyFiles holds items waiting for a rescan. myHashToFileMap maps a word code to an
  	/// ArrayList of items.
  	/// </summary>
  	private HashSet myDirtyFiles = new HashSet();
		private Hashtable myHashToFileMap = new Hashtable();
    public override string PersistenceDirectoryName
    {
        get
        {
            return "WordIndex";
        }
    }

    private void RescanDirtyFiles()
	  {
	    lock (this) 
	    {
		    foreach (IProjectItem prjItem in myDirtyFiles) 
		    {
			    // A full update first takes the item out of every list, so words an edited file no
			    // longer has are dropped.
			    UpdateIndex(prjItem, false);
		    }
		    myDirtyFiles.Clear();
	    }
	  }

    private ArrayList GetFileListQuickly(int wordCode)
	  {
		return (ArrayList)myHashToFileMap[wordCode];
	  }
    private ArrayList GetFileList(int wordCode)
		{
    	ArrayList result = GetFileListQuickly(wordCode);
  		if (result != null)
      { 
	  	  // Prunes invalid items from the stored list in place, so later lookups see the shorter
	  	  // list too: for [a, b invalid, c], removing b keeps i at 1, giving [a, c].
	  	  for(int i = 0; i < result.Count;) 
        {
		      IProjectItem fileItem = (IProjectItem)result[i];
		      if (!fileItem.IsValid)
          {
			      result.RemoveAt(i);
		      }
          else
          {
            i++;
          }
	      }
      }
      return result; 
    }

    /// <summary>
    /// Quick mode, used while projects are visited, skips removing old entries and pruning invalid
    /// items. Full mode does both.
    /// </summary>
    private void UpdateIndex(IProjectItem projectItem, bool quickUpdate)
		{
			IFile file = PsiManagerImpl.GetInstance(mySolution).GetPsiFile(projectItem);
			if (file != null) {
        WordCollectingLexer aLexer = new WordCollectingLexer(file.CachingLexer);
			  aLexer.Start();
			  // Drives the wrapper over the whole file until TokenType turns negative.
			  while (aLexer.TokenType >= 0)
			  {			  	
				  aLexer.Advance();
			  }
			  IntArrayList hashCodes = aLexer.GetWordHashCodes();
			  if (!quickUpdate)
			  {
				  foreach (ArrayList listed in myHashToFileMap.Values)
				  {
					  listed.Remove(projectItem);
				  }
			  }
			  for (int i = 0; i < hashCodes.Count; i++) 
			  {
				  int word = hashCodes[i];
				  ArrayList files = quickUpdate ? GetFileListQuickly(word) : GetFileList(word);
				  if (files == null) 
				  {
					  files = new ArrayList();
					  myHashToFileMap[word] = files;
				  }
				  // Files already listed are not checked for; a rescan drops the file's old
				  // entries before this loop.
				  files.Add(projectItem);
			  }
			  // The code list becomes the item's persisted information, which StoreItemInformation
			  // receives as information[0].
			  StoreInPersistentImage(projectItem, new object[] { hashCodes });	
      }		
		}

    public IProjectItem[] GetFilesContainingWord(string word)
	  {
      RescanDirtyFiles();
      // Only the hash is compared, so a file holding another word with the same code is also
      // returned.
      ArrayList files = GetFileList(WordIndexHashCode.Calculate(word));
		  if (files != null) 
      {
        // Returns a copy, so callers cannot alter the index list.
        return (IProjectItem[]) files.ToArray(typeof(IProjectItem));
      }
      return EMPTY_ARRAY;
	  }

    public IProjectItem[] GetFilesContainingWords(string[] words)
	  {
      RescanDirtyFiles();
      // The HashSet lists each file once, however many of the words it holds.
      HashSet result = new HashSet();
		  foreach(string word in words) 
		  {
        ArrayList files = GetFileList(WordIndexHashCode.Calculate(word));
	 		  if (files != null)
        {
          result.AddAll(files);
        }
      }        
      return (IProjectItem[]) result.ToArray(typeof(IProjectItem));
	  }

	public override void SolutionBeforeOpened(ISolutionVisitor solutionVisitor)
	{
	  // On opening, items restored from a current image are not lexed again.
	  solutionVisitor.AfterProjectItemVisited += solutionVisitor_AfterProjectItemVisitedQuick;
	  base.SolutionBeforeOpened(solutionVisitor);
	}

    public override void OnItemAdded(IProjectItem prjItem) {
      myDirtyFiles.Add(prjItem);
    }

    protected override void OnPsiChanged(IElement elementContainingChanges,
      PsiChangedElementType elementType)
    {
      // The edit is only queued. The file is reindexed on the next query.
      if (elementContainingChanges != null) {
        IProjectItem item = elementContainingChanges.GetContainingFile().ProjectItem;
        myDirtyFiles.Add(item);
      }
    }

    public override void OnItemRemoved(IProjectItem prjItem) {
      // Leaving the dirty set does not drop the item from word lists. GetFileList prunes it once
      // it reports invalid.
      myDirtyFiles.Remove(prjItem);
    }

	public override void OnProjectAdded(IProject prj, ISolutionVisitor projectVisitor) 
	{
		// Projects added after opening are indexed at once, in quick mode, without trying the
		// image.
		projectVisitor.AfterProjectItemVisited += solutionVisitor_AfterProjectItemVisited;
	}

    public override void OnProjectRemoved(IProject prj, ISolutionVisitor projectVisitor)
	{
		projectVisitor.AfterProjectItemVisited += OnAfterProjectItemRemoved;
	}

	private void OnAfterProjectItemRemoved(IProjectItem projectItem, ProcessingContext ppc)
	{
		OnItemRemoved(projectItem);
	}

	void solutionVisitor_AfterProjectItemVisited(IProjectItem projectItem, ProcessingContext ppc)
	{
		if (projectItem.GetKind() == ProjectItemType.PHYSICAL_FILE)
		{
			UpdateIndex(projectItem, true);
		}
	}

	void solutionVisitor_AfterProjectItemVisitedQuick(IProjectItem projectItem, ProcessingContext ppc)
	{
  		if (projectItem.GetKind() == ProjectItemType.PHYSICAL_FILE && !RestoreFromPersistentImage(projectItem)) 
  		{
		  UpdateIndex(projectItem, true);
		}
	}
    
    public override void StoreItemInformation(IProjectModelElement item, object[] information,
      out int fileHandle)
    {
	  IPersistenceManager persistentManager =
        PersistenceManager.GetInstance(mySolution);
      fileHandle = SymbolCacheUtil.GetFileHandle(item, persistentManager, mySolution);
      // The handle's entry is replaced by a new list of the file's word codes.
      Data[fileHandle] = new ArrayList();
      IntArrayList hashCodes = (IntArrayList) information[0];
      for (int i = 0; i < hashCodes.Count; i++) {
		int hashCode = hashCodes[i];
		HashtableUtil.Add(Data, fileHandle, hashCode, false);
      }
    }

    public override bool RestoreItemInformation(IProjectModelElement item, out int fileHandle)
    {
	  IProjectItem projectItem = item as IProjectItem;
      // True for non-items and invalid items makes the caller skip them.
      if (projectItem == null || !projectItem.IsValid) {
        fileHandle = 0;
        return true; //do nothing
      }
      IPersistenceManager persistentManager =
        PersistenceManager.GetInstance(mySolution);
      fileHandle = persistentManager.GetFileHandle(projectItem);
      ArrayList words = (ArrayList) Data[fileHandle];
      // False, with no stored words or with a changed file, makes the visitor reindex the item;
      // the stale entry is removed first.
      if (words == null)
        return false;
      if (!persistentManager.IsUpToDate(fileHandle))
      {
        Data.Remove(fileHandle);
        return false;
      }
      foreach(int word in words)
      {
		HashtableUtil.Add(myHashToFileMap, word, item, false);
      }
      return true;
    }

		protected override void TearDown()
		{
			// New collections, not Clear, so lists already handed out are left alone.
			myDirtyFiles = new HashSet();
			myHashToFileMap = new Hashtable();
		}
	}
}
