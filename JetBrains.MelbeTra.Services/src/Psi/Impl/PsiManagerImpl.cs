/*
 * Keeps one parsed syntax tree per project item and reparses it incrementally as documents change.
 * It also moves text both ways: document edits into trees, and tree edits back into documents.
 * Document change events mark items dirty and feed edit ranges to each cached file's accumulator.
 * Commit and CommitAllDocuments then reparse through CachedPsiFile.ParseFile and raise PsiChanged
 * after invalidating the resolve, symbol table and constant value caches. Temporary changes nest
 * on a stack of TreeChangeRegisters, each finish rolling back the innermost; DoBulkOperation uses
 * this to compute new texts, roll the trees back, then write the texts into documents.
 */
using System;
using System.Collections;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using JetBrains.MelbeTra.Component;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Progress;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Psi.Caches;
using JetBrains.MelbeTra.Psi.Impl.Caches;
using JetBrains.MelbeTra.Psi.Impl.Resolve;
using JetBrains.MelbeTra.Psi.Impl.Search;
using JetBrains.MelbeTra.Psi.Impl.Tree;
using JetBrains.MelbeTra.Parsing;
using JetBrains.MelbeTra.Psi.Resolve;
using JetBrains.MelbeTra.Psi.Search;

namespace JetBrains.MelbeTra.Psi.Impl {
  /// <summary>
  /// The PsiManager for one solution, also registered as a solution component so it receives
  /// project model notifications through the listener added in SolutionBeforeOpened.
  /// </summary>
  internal class PsiManagerImpl : PsiManager, ISolutionVisitorComponent {
    /// <summary>
    /// Size of the ring of recently retrieved cached files, which keeps strong references to the
    /// last 20 CachedPsiFile objects handed out.
    /// </summary>
    const int CACHED_FILES_NUMBER = 20;

    /// <summary>
    /// Looks the component up under the PsiManager type; the as-cast yields null if the registered
    /// manager is some other implementation.
    /// </summary>
    public static PsiManagerImpl GetInstance(ISolution solution) {
      return solution.GetComponent(typeof(PsiManager)) as PsiManagerImpl;
    }

    /// <summary>
    /// Maps project item to CachedPsiFile; SetPsiFile and GetCachedPsiFile lock on this table while
    /// reading and writing it.
    /// </summary>
    WeakHashtable myCachedPsiFiles = new WeakHashtable(4);
    /// <summary>
    /// Items whose document changed since their last commit; filled by
    /// DocumentManager_DocumentChanged and emptied by the commit methods and OnItemRemoved.
    /// </summary>
    HashSet myDirtyProjectItems = new HashSet();
    IFinder myFinder;
    ElementFactory myElementFactory;
    NamespaceHashtable myNamespaceTable = new NamespaceHashtable();
    ISolution mySolution;
    /// <summary>
    /// Separate resolve caches for physical and non-physical elements, selected by
    /// ResolveCache(bool); OnPsiChanged invalidates both on every change.
    /// </summary>
    ResolveCache myPhysicalResolveCache, myNonPhysicalResolveCache;
    Predefined myPredefined;

    /// <summary>
    /// Ring filled by GetCachedPsiFile; IncrementalReparse nulls the entries whose file it replaces
    /// with a full reparse.
    /// </summary>
    CachedPsiFile[] myLastRetrievedFiles = new CachedPsiFile[CACHED_FILES_NUMBER];
    int myLastRetrievedFileNumber = 0;
    /// <summary>
    /// Set only through IsAccessToUncommittedPsiAllowed; while false, CachedPsiFile.GetPsiFile
    /// asserts when its document has uncommitted edits.
    /// </summary>
    bool myIsAccessToUncommittedPsiAllowed = false;
    /// <summary>
    /// Per-thread nesting count kept by Start/StopAssertOnParsingAnyFile; GetCachedPsiFile logs an
    /// error when the current thread's count is above zero and a file must be parsed.
    /// </summary>
    Hashtable myAssertOnParsingTable = new Hashtable();
    
    SymbolTableCache mySymbolTableCache;
    ConstantValueCache myConstantValueCache;
    
    public PsiManagerImpl(ISolution solution) {
      mySolution = solution;
      myFinder = new Finder(this);
      myPhysicalResolveCache = new ResolveCache();
      myNonPhysicalResolveCache = new ResolveCache();
      mySymbolTableCache = new SymbolTableCache();
      myConstantValueCache = new ConstantValueCache();
      myPredefined = new PredefinedImpl(this);
      myElementFactory = new ElementFactory(this);
    }

    /// <summary>
    /// Outer registers saved when temporary changes nest; StartTemporaryChange pushes and
    /// FinishTemporaryChange pops.
    /// </summary>
    Stack myPSIChangeRegisters = new Stack();

    /// <summary>
    /// Innermost register of the open temporary change; non-null exactly while one is in progress.
    /// </summary>
    TreeChangeRegister myTreeChangeRegister = null;
    /// <summary>
    /// True only while FinishTemporaryChange rolls back, so tree edits done by the rollback are not
    /// recorded into the register being undone.
    /// </summary>
    bool myTemporaryPSIRollback = false;
    public override bool IsTemporaryChangeInProgress {
      get { return myTreeChangeRegister != null; }
    }

    /// <summary>
    /// Items touched by the innermost temporary change, or null when none is open.
    /// </summary>
    IProjectItem[] ProjectItemsAffectedByTemporaryChange {
      get {
        if (myTreeChangeRegister != null) return myTreeChangeRegister.ProjectItems;
        else return null;
      } 
    }

    /// <summary>
    /// Records a tree edit into the innermost register so FinishTemporaryChange can undo it; edits
    /// made during a rollback are ignored.
    /// </summary>
    public void RegisterTemporaryChange(ITreeChangeTransaction transaction) {
      if (!myTemporaryPSIRollback) {
        JetBrains.MelbeTra.Util.Logger.Assert(IsTemporaryChangeInProgress);
        myTreeChangeRegister.Add(transaction);
      }
    }
    /// <summary>
    /// A nested start saves the current register, so each finish undoes only what followed its own
    /// start: Start, edit A, Start, edit B, Finish undoes B and leaves A pending.
    /// </summary>
    public override void StartTemporaryChange() {
      if (myTreeChangeRegister != null) myPSIChangeRegisters.Push(myTreeChangeRegister);
      myTreeChangeRegister = new TreeChangeRegister();
    }

    /// <summary>
    /// The rollback runs under a write lock with the rollback flag raised; afterwards the outer
    /// register, if any, becomes current again.
    /// </summary>
    public override void FinishTemporaryChange() {
      myTemporaryPSIRollback = true;
      using (WriteLockCookie.Create()) {
        myTreeChangeRegister.RollBack();
      }
      myTemporaryPSIRollback = false;
      if (myPSIChangeRegisters.Count > 0) myTreeChangeRegister = (TreeChangeRegister) myPSIChangeRegisters.Pop();
      else myTreeChangeRegister = null;
    }

    /// <summary>
    /// Runs the handler inside a temporary change; a false result or an exception rolls everything
    /// back. On success it reads each affected tree's text, rolls the trees back, and then writes
    /// the collected texts into the documents. Returns false when unhandled or when the documents
    /// cannot be made writable.
    /// </summary>
    public override bool DoBulkOperation(BulkOperationHandler handler) {
      StartTemporaryChange();
      using (WriteLockCookie.Create()) {
        bool handled;
        try {
          handled = handler();
        }
        catch {
          FinishTemporaryChange();
          throw;
        }
        if (!handled) {
          FinishTemporaryChange();
          return false;
        }
      }
      // Only documents whose text actually differs from the edited tree's text are collected,
      // keyed by document.
      Hashtable newTextHash = new Hashtable();
      ArrayList documents = new ArrayList();
      // The affected items must be read here, before FinishTemporaryChange discards the register
      // that lists them.
      foreach(IProjectItem prjItem in ProjectItemsAffectedByTemporaryChange) {
        IFile psiFile = GetPsiFile(prjItem);
        string newText = psiFile.ToTreeNode().GetText();
        IDocument document = Shell.Shell.Instance.DocumentManager.GetDocument(prjItem);
        if (newText != document.GetText()) {
          documents.Add(document);
          newTextHash[document] = newText;
        }
      }
      // Trees return to their pre-operation state first; the whole-text replacements below then
      // reach them as ordinary document changes.
      FinishTemporaryChange();
      // If writing is refused, false is returned; the trees are already rolled back, so nothing is
      // changed.
      JetBrains.MelbeTra.Editor.EnsureWritableResult res = Shell.Shell.Instance.DocumentManager.EnsureWritable((IDocument[]) documents.ToArray(typeof(IDocument)));
      if (res != JetBrains.MelbeTra.Editor.EnsureWritableResult.SUCCESS) return false;
      else {
        foreach(DictionaryEntry entry in newTextHash) {
          IDocument document = (IDocument) entry.Key;
          string newText = (string) entry.Value;
          // Replaces the full range 0..length, so each document ends up with exactly the text its
          // edited tree had.
          document.ReplaceText(new TextRange(0, document.GetTextLength()), newText);
        }
        return true;
      }
    }

    /// <summary>
    /// Replaces modifiedRange with text and returns the item's current tree, which may be a
    /// different object from the argument. Outside a temporary change the document is edited and
    /// committed. Inside one only the tree changes, and a rollback transaction is registered when
    /// the whole file is replaced.
    /// </summary>
    public IFile ReParse(IFile file, TextRange modifiedRange, string text) {
      IProjectItem projectItem = file.ProjectItem;
      if (IsTemporaryChangeInProgress) {
        CachedPsiFile cachedFile = GetCachedPsiFile(projectItem);
        Logger.Assert(file == cachedFile.GetPsiFile());
        // The token buffer is taken off the file here and not put back below.
        Lexing.TokenBuffer tokenBuffer = cachedFile.GetPsiFile().TokenBuffer;
        cachedFile.GetPsiFile().TokenBuffer = null;
        // Without a buffer the new text is spliced from the tree's text: "abcdef" with range [2,4)
        // and text "XYZ" gives "abXYZef".
        if (tokenBuffer == null) {
          StringBuilder builder = new StringBuilder();
          file.ToTreeNode().GetText(builder);
          builder.Remove(modifiedRange.StartOffset, modifiedRange.Length);
          builder.Insert(modifiedRange.StartOffset, text);
          tokenBuffer = new Lexing.TokenBuffer(LanguageService.GetLanguageService(LanguageType.CSHARP), builder.ToString().ToCharArray());
        }
        else {
          // New array length is old length minus removed plus inserted: buffer length 10, range
          // [3,5), 4 inserted chars gives 12; copies 3 chars, then the 4 new ones, then old chars
          // 5..9 at offset 7.
          char[] oldTextBuffer = tokenBuffer.Buffer;
          TextRange oldBufferRange = tokenBuffer.BufferRange;
          char[] textBuffer = new char[oldBufferRange.Length - modifiedRange.Length + text.Length];
          Array.Copy(oldTextBuffer, oldBufferRange.StartOffset,
            textBuffer, 0, modifiedRange.StartOffset);
          Array.Copy(text.ToCharArray(), 0,
            textBuffer, modifiedRange.StartOffset, text.Length);

          Array.Copy(oldTextBuffer, oldBufferRange.StartOffset + modifiedRange.EndOffset, textBuffer,
            modifiedRange.StartOffset + text.Length, oldBufferRange.Length - modifiedRange.EndOffset);

          // newRange marks only the inserted span [start, start + text length) inside the new
          // array; ReScan relexes around it.
          BufferRange newRange = new BufferRange(new ArrayBuffer(textBuffer), new TextRange(modifiedRange.StartOffset, modifiedRange.StartOffset + text.Length));
          tokenBuffer.ReScan(modifiedRange, newRange);
        }

        IElement replaced;
        // Yields either a rebuilt chameleon element or a whole new file, with the element it
        // replaces in replaced.
        IElement newElement = cachedFile.IncrementalReparse(tokenBuffer, modifiedRange, text.Length, out replaced);
        // A whole new file is installed with a transaction holding the old one for rollback;
        // CommitChangesFromPSI leaves the document alone because a temporary change is open.
        if (newElement is IFile) {
          RegisterTemporaryChange(new ReplaceCachedFileTransaction(cachedFile, (FileElement) replaced, (FileElement) newElement));
          cachedFile.SetPsiFile((FileElement) newElement);
          CommitChangesFromPSI(projectItem, newElement, modifiedRange, text);
        }
        else {
          // A chameleon result is put into the tree under a write lock created with the file's
          // physical flag.
          using (WriteLockCookie.Create(file.IsPhysical())) {
            ITreeNode parent = replaced.ToTreeNode();
            ITreeNode first = replaced.ToTreeNode();
            TreeChangeUtil.ReplaceChildRange(parent, first, newElement.ToTreeNode());
          }
        }
        // The buffer now holds the temporary text, which the rollback does not take back out, so
        // it is not reattached: the next reparse lexes the tree's text, the next commit the document.
      }
      else {
        // Normal path: the document edit marks the item dirty through DocumentChanged, and Commit
        // then reparses it.
        Shell.Shell.Instance.DocumentManager.GetDocument(projectItem).ReplaceText(modifiedRange, text);
        Commit(projectItem);
      }
      return GetPsiFile(projectItem);
    }

    /// <summary>
    /// Increments the current thread's count; nested calls need the same number of
    /// StopAssertOnParsingAnyFile calls.
    /// </summary>
    public override void StartAssertOnParsingAnyFile() {
      Thread cur = Thread.CurrentThread;
      object cnt = myAssertOnParsingTable[cur];
      if (cnt == null) myAssertOnParsingTable[cur] = 1;
      else myAssertOnParsingTable[cur] = ((int) myAssertOnParsingTable[cur]) + 1;
    }

    /// <summary>
    /// Decrements the current thread's count and clears the entry when it reaches zero.
    /// </summary>
    public override void StopAssertOnParsingAnyFile() {
      Thread cur = Thread.CurrentThread;
      object cnt = myAssertOnParsingTable[cur];
      int val;
      if (cnt == null) val = 0;
      else val = (int)cnt;
      val--;
      if (val == 0) myAssertOnParsingTable[cur] = null;
      else myAssertOnParsingTable[cur] = val;
    }

    /// <summary>
    /// Null removes the entry; otherwise PsiFileCreated handlers run on the new tree before it is
    /// stored, under the table lock. Iterating a copy lets handlers unsubscribe during the call.
    /// </summary>
    void SetPsiFile(IProjectItem prjItem, CachedPsiFile psiFile) {
      lock (myCachedPsiFiles) {
        if (psiFile == null) myCachedPsiFiles.Remove(prjItem);
        else {
          foreach (PsiFileCreatedEventHandler handler in myPsiFileCreatedHandlers.ToArray()) {
            handler(psiFile.GetPsiFile());
          }
          myCachedPsiFiles[prjItem] = psiFile;
        }
      }
    }

    internal NamespaceHashtable NamespaceTable {
      get { return myNamespaceTable; }
    }

    /// <summary>
    /// Only edits to documents that belong to a project item count. The item is marked dirty and
    /// the old range [start, start + oldLength) is recorded for the next commit; deleting 3 chars
    /// at offset 10 records 10..13. No reparse happens here.
    /// </summary>
    void DocumentManager_DocumentChanged(DocumentChangeEventArgs args) {
      IProjectItem item = args.Document.ProjectItem;
      if (item != null) {
        myDirtyProjectItems.Add(item);
        CachedPsiFile cachedFile = (CachedPsiFile) myCachedPsiFiles[item];
        if (cachedFile != null) {
          cachedFile.UpdateFile(args.StartOffset, args.StartOffset + args.OldLength);
        }
      }
    }

    
    /// <summary>
    /// Invalidates all four caches before notifying handlers, so handlers see fresh caches. A
    /// throwing handler is logged and the rest still run; OnCachesChanged then gets the changed
    /// file's project file, or null.
    /// </summary>
    void OnPsiChanged(IElement elementContainingChanges, PsiChangedElementType elementType) {
      myPhysicalResolveCache.Invalidate(elementContainingChanges, elementType);
      myNonPhysicalResolveCache.Invalidate(elementContainingChanges, elementType);
      mySymbolTableCache.Invalidate(elementContainingChanges, elementType);
      myConstantValueCache.Invalidate(elementContainingChanges, elementType);
      foreach (PsiChangedEventHandler handler in myPsiChangedEventHandlers) {
        try {
          handler (elementContainingChanges, elementType);
        } catch (Exception e) {
          Logger.LogException(e);
        } 
      }
      IFile file = elementContainingChanges == null ? null : elementContainingChanges.GetContainingFile();
      OnCachesChanged(file == null ? null : file.ProjectItem as IProjectFile);
    }

    /// <summary>
    /// Commits an edit already made in the tree. It requires a cached, clean file, an item not
    /// marked dirty, and write access. The marked element makes ParseFile skip reparsing, and
    /// CommitInternal then reports INCREMENTALLY_CHANGED. The document is written only when no
    /// temporary change is open.
    /// </summary>
    public void CommitChangesFromPSI(IProjectItem projectItem, IElement elementContainingChanges, TextRange modifiedRange, string insertedText) {
      CachedPsiFile psiFile = (CachedPsiFile) myCachedPsiFiles[projectItem];
      Logger.Assert(psiFile != null && !psiFile.IsDirty);
      Logger.Assert(!myDirtyProjectItems.Contains(projectItem));
      Shell.Shell.Instance.AssertWriteAccessAllowed();
      psiFile.CommitingElementFromPSI = elementContainingChanges;
      if (myTreeChangeRegister == null) {
        Shell.Shell.Instance.DocumentManager.GetDocument(projectItem).ReplaceText(modifiedRange, insertedText);
      }
      // Changes must be committed in any case, even if paths are not equal, because PsiChanged handlers 
      // rely on TextChanged event to be called after PsiChanged event, and we cannot guarantee order of
      // event handlers calling neither on committing nor on document changing
      CommitInternal(projectItem);
      // The document edit above can mark the item dirty through DocumentChanged; the tree already
      // matches, so the mark is cleared.
      myDirtyProjectItems.Remove(projectItem);
      psiFile.CommitingElementFromPSI = null;
    }
    /// <summary>
    /// Unlike PsiFileCreated, adding and removing handlers here takes no lock.
    /// </summary>
    ArrayList myPsiChangedEventHandlers = new ArrayList();
    public override event PsiChangedEventHandler PsiChanged {
      add { myPsiChangedEventHandlers.Add(value); }
      remove { myPsiChangedEventHandlers.Remove(value); }
    }

    ArrayList myPsiFileCreatedHandlers = new ArrayList();
    /// <summary>
    /// Synchronized accessors lock the instance while the handler list changes; SetPsiFile reads it
    /// through a copy.
    /// </summary>
    public override event PsiFileCreatedEventHandler PsiFileCreated {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add { myPsiFileCreatedHandlers.Add(value); }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove { myPsiFileCreatedHandlers.Remove(value); }
    }


    /// <summary>
    /// Returns the cached file, parsing one on a miss. A failed or unsupported parse leaves null,
    /// which SetPsiFile turns into a removal. Every result, null included, goes into the ring; the
    /// index wraps, so after slot 19 the next write goes to slot 0.
    /// </summary>
    CachedPsiFile GetCachedPsiFile(IProjectItem prjItem) {
      lock(myCachedPsiFiles) {
        CachedPsiFile psiFile = null;
        psiFile = (CachedPsiFile) myCachedPsiFiles[prjItem];
        if (psiFile == null) {
          // This check only for the debugging builds because it gives a short decrease in performance
          {
            Thread curr = Thread.CurrentThread;
            object cnt = myAssertOnParsingTable[curr];
            // Only logs; the file is still parsed and cached.
            if (cnt != null && (int) cnt > 0) Logger.LogError("PSI files should not be parsed at this place");
          }
          ParseFileHelper helper = new ParseFileHelper(prjItem, this);
          helper.Run();
          psiFile = helper.ParseResult;
          SetPsiFile(prjItem, psiFile);
        }
        
        myLastRetrievedFiles[myLastRetrievedFileNumber] = psiFile;
        myLastRetrievedFileNumber++;
        myLastRetrievedFileNumber %= CACHED_FILES_NUMBER;

        return psiFile;
      }
    }
    /// <summary>
    /// Requires read access. Returns null when the extension maps to no language or parsing failed.
    /// </summary>
    public override IFile GetPsiFile(IProjectItem prjItem) {
      Shell.Shell.Instance.AssertReadAccessAllowed();
      CachedPsiFile psiFile = GetCachedPsiFile(prjItem);
      if (psiFile != null) return psiFile.GetPsiFile();
      else return null;
    }

    
    public override CSharp.ICSharpElementFactory ElementFactory {
      get {
        return myElementFactory;
      }
    }

    public override IFinder Finder {
      get {
        return myFinder;
      }
    }

    public override INamespace GetNamespace(string qname) {
      return myNamespaceTable.GetRoamingNamespace(qname, this);
    }

    /// <summary>
    /// A new cache object is created on each call for the given scope.
    /// </summary>
    public override IDeclarationsCache GetDeclarationsCache(DeclarationsCacheScope scope) {
      return new DeclarationsCache(scope);
    }

    public override ISolution Solution {
      get { return mySolution; }
    }

    public ResolveCache ResolveCache(bool forPhysicalElements)
    {
      if (!forPhysicalElements)
        return myNonPhysicalResolveCache;
      else 
        return myPhysicalResolveCache;
    }

    public SymbolTableCache SymbolTableCache
    {
      get { return mySymbolTableCache; }
    }
    public ConstantValueCache ConstantValueCache
    {
      get { return myConstantValueCache; }
    }
    
    /// <summary>
    /// With a cached file, reparses it, reporting COMPLETELY_NEW or, for PSI-side commits,
    /// INCREMENTALLY_CHANGED. Without one, parses the item afresh through GetPsiFile as
    /// COMPLETELY_NEW. TEMPORARY_CHANGE is OR-ed in while a temporary change is open.
    /// </summary>
    void CommitInternal(IProjectItem prjItem) {
      CachedPsiFile psiFile = (CachedPsiFile) myCachedPsiFiles[prjItem];
      using (WriteLockCookie.Create()) {
        IElement elementContainingChanges = null;
        PsiChangedElementType type = PsiChangedElementType.COMPLETELY_NEW;
        if (psiFile != null) {
          elementContainingChanges = psiFile.ParseFile();
          if (psiFile.CommitingElementFromPSI != null) type = PsiChangedElementType.INCREMENTALLY_CHANGED;
        }
        else {
          elementContainingChanges = GetPsiFile(prjItem);
        }

        if (myTreeChangeRegister != null) type |= PsiChangedElementType.TEMPORARY_CHANGE;
        OnPsiChanged(elementContainingChanges, type);
      }
    }

    /// <summary>
    /// Commits every dirty item and then clears the set in one step, rather than removing items one
    /// by one.
    /// </summary>
    public override void CommitAllDocuments() {
      foreach (IProjectItem item in myDirtyProjectItems) {
        CommitInternal(item);
      }
      myDirtyProjectItems.Clear();
    }

    /// <summary>
    /// Items not marked dirty are left untouched, so repeated calls are cheap.
    /// </summary>
    public override void Commit(IProjectItem prjItem) {
      if (myDirtyProjectItems.Contains(prjItem)) {
        CommitInternal(prjItem);
        myDirtyProjectItems.Remove(prjItem);
      }
    }

    /// <summary>
    /// Parses the text as C# outside the per-item cache; the result is attached to the project and
    /// this manager but not stored in the table.
    /// </summary>
    public override IFile CreateTemporaryFile(IProject project, char[] fileText) {
      Tree.File file = (Tree.File) Parsing.ParserService.ParseFile(fileText, LanguageType.CSHARP);
      file.SetProject(project);
      file.SetManager(this);
      return file;
    }

    /// <summary>
    /// Holds one item's current tree and document, plus an accumulator of document edits since the
    /// last commit. The tree carries a token buffer that incremental reparses reuse.
    /// </summary>
    private class CachedPsiFile {
      LanguageService myLanguageSerive;
      DocumentUpdatesAccumulator myUpdatesAccumulator;
      FileElement myPsiFile = null;
      IElement myCommitingElementFromPSI = null;
      IProjectItem myProjectItem;
      PsiManagerImpl myManager;
      IDocument myDocument;
      /// <summary>
      /// Key under which each tree stores a back reference to its holder.
      /// </summary>
      Key myKey = new Key("CachedPsiFile");

      /// <summary>
      /// Skips the dirty check; IsValid uses it only to compare identity.
      /// </summary>
      public FileElement GetPsiFileUnsafe() {
        return myPsiFile;
      }

      /// <summary>
      /// Asserts when the document has uncommitted edits and access is not allowed, but returns the
      /// tree either way.
      /// </summary>
      public FileElement GetPsiFile() {
        if (IsDirty && !myManager.myIsAccessToUncommittedPsiAllowed) {
          Logger.Assert(false, "Trying to get PSI file for an uncommitted document");
        }
        return myPsiFile;
      }
      
      /// <summary>
      /// A tree installed here has its token buffer cleared, so the next ParseFile lexes it afresh
      /// from the document.
      /// </summary>
      public void SetPsiFile(FileElement value) {
        myPsiFile = value;
        myPsiFile.TokenBuffer = null;
      }

      /// <summary>
      /// Locks the holder, as IsDirty and ParseFile's reparse also do, so recorded ranges and
      /// reparsing do not interleave.
      /// </summary>
      public void UpdateFile(int start, int end) {
        lock (this) {
          myUpdatesAccumulator.DocumentChanged(start, end);
        }
      }

      public IElement CommitingElementFromPSI {
        get { return myCommitingElementFromPSI; }
        set {
          myCommitingElementFromPSI = value;
        }
      }

      /// <summary>
      /// A holder without an accumulator counts as clean.
      /// </summary>
      public bool IsDirty {
        get {
          lock (this)
          {
            return myUpdatesAccumulator != null && myUpdatesAccumulator.IsDirty;
          }
        }
      }

      /// <summary>
      /// Parses the whole document once. The buffer is locked before parsing, and the tree gets the
      /// manager, project item, back reference and token buffer.
      /// </summary>
      public CachedPsiFile(PsiManagerImpl manager, IProjectItem projectItem, LanguageType langType, IDocument document) {
        myManager = manager;
        myProjectItem = projectItem;
        myDocument = document;
        myUpdatesAccumulator = new DocumentUpdatesAccumulator(myDocument);

        myLanguageSerive = LanguageService.GetLanguageService(langType);
        Lexing.TokenBuffer tokenBuffer = new Lexing.TokenBuffer(myLanguageSerive, myDocument.GetChars());
        tokenBuffer.LockBuffer();
        myPsiFile = (FileElement) myLanguageSerive.CreateParser(tokenBuffer.CreateLexer()).ParseFile();
        myPsiFile.PutData(myKey, this);
        myPsiFile.SetManager(myManager);
        myPsiFile.TokenBuffer = tokenBuffer;
        myPsiFile.myProjectItem = myProjectItem;
      }

      public IElement ParseFile() {
        // The tree was already edited directly, so it needs no reparse; the token buffer is brought
        // up to the document, as chameleons opened later lex through it.
        if (CommitingElementFromPSI != null) {
          if (myPsiFile.TokenBuffer != null && IsDirty) myUpdatesAccumulator.ReSync(myPsiFile.TokenBuffer);
          myUpdatesAccumulator.Reset();
          return CommitingElementFromPSI;
        }
        else {
          using(WriteLockCookie.Create()) {
            lock (this) {
              // Reuses the tree's buffer, bringing it up to the document only if edits are
              // pending; without a buffer, lexes the whole document anew.
              Lexing.TokenBuffer tokenBuffer = myPsiFile.TokenBuffer;
              if (tokenBuffer == null) {
                tokenBuffer = new Lexing.TokenBuffer(myLanguageSerive, myDocument.GetChars());
              } else
                if (IsDirty) myUpdatesAccumulator.ReSync(tokenBuffer);

              // The buffer is detached while reparsing and reattached at the end to whichever tree
              // is then current.
              myPsiFile.TokenBuffer = null;
              
              IElement oldElement;
              // A clean file passes InvalidRange, which skips the chameleon search and forces a
              // full parse.
              IElement newElement = IsDirty ?
                IncrementalReparse(tokenBuffer, myUpdatesAccumulator.ModifiedRange, myUpdatesAccumulator.InsertedTextLength, out oldElement) :
                IncrementalReparse(tokenBuffer, TextRange.InvalidRange, 0, out oldElement);
              
              myUpdatesAccumulator.Reset();
              if (newElement is IFile) {
                myPsiFile = (FileElement) newElement;
              }
              else {
                // Inserting the new element after the old one and then deleting the old one keeps
                // its position among its siblings.
                CompositeElement parent = (CompositeElement) oldElement.ToTreeNode().Parent;
                parent.AddChildAfter(newElement.ToTreeNode(), oldElement.ToTreeNode());
                parent.DeleteChildRange(oldElement.ToTreeNode(), oldElement.ToTreeNode());
                parent.SubTreeChanged();
              }
              
              myPsiFile.TokenBuffer = tokenBuffer;
              return newElement;
            }
          }
        }
      }

      /// <summary>
      /// Tries the chameleon covering the modified range first; if there is none or its ReSync
      /// returns null, parses the whole file. Callers install the result; replaced receives the old
      /// chameleon or the old tree.
      /// </summary>
      public IElement IncrementalReparse(Lexing.TokenBuffer tokenBuffer, TextRange modifiedRange, 
        int newTextLength, out IElement replaced) {

        Lexing.CachingLexer lexer = tokenBuffer.CreateLexer();
        if (modifiedRange.IsValid) {
          IChameleonNode node = myPsiFile.FindChameleonAt(modifiedRange);
          if (node != null) {
            IChameleonNode newNode = node.ReSync(lexer, modifiedRange, newTextLength);
            if (newNode != null) {
              replaced = node.ToElement();
              return newNode.ToElement();
            }
          }
        }
        // The buffer is locked before the full parse, as in the constructor.
        tokenBuffer.LockBuffer();
        FileElement file = (FileElement) myLanguageSerive.CreateParser(lexer).ParseFile();
        file.PutData(myKey, this);
        file.SetManager(myManager);
        file.myProjectItem = myProjectItem;
        // Drops ring entries whose holder currently has this tree, since a full reparse supersedes
        // it.
        CachedPsiFile[] files = myManager.myLastRetrievedFiles;
        for (int i = 0; i < files.Length; i++) {
          CachedPsiFile cachedPsiFile = files[i];
          if (cachedPsiFile != null && cachedPsiFile.myPsiFile == myPsiFile) files[i] = null;
        }
        replaced = myPsiFile;
        return file;
      }
    }

    /// <summary>
    /// Parses one item on a cache miss. Unknown extensions and documents without chars leave the
    /// result null, and exceptions are logged with the result still null.
    /// </summary>
    class ParseFileHelper {
      IProjectItem myPrjItem;
      PsiManagerImpl owner;

      CachedPsiFile myParseResult;

      internal ParseFileHelper(IProjectItem prjItem, PsiManagerImpl owner) {
        myPrjItem = prjItem;
        this.owner = owner;
      }

      public void Run() {
        try {
          string ext = Path.GetExtension(myPrjItem.Name);
          LanguageType langType = LanguageService.GetLanguageTypeByFileExtension(ext);
          if (langType != LanguageType.UNKNOWN) {
            IDocument document = Shell.Shell.Instance.DocumentManager.GetDocument(myPrjItem);
            char[] fileText = document.GetChars();
            if (fileText != null) {
              myParseResult = new CachedPsiFile(owner, myPrjItem, langType, document);
            }
          }
        }
        catch (Exception e) {
          Logger.LogException(e);
        }
      }

      public CachedPsiFile ParseResult {
        get { return myParseResult; }
      }
    }

    /// <summary>
    /// Undoes a whole-file replacement made during a temporary change by reinstalling the old tree.
    /// </summary>
    class ReplaceCachedFileTransaction : ITreeChangeTransaction {
      CachedPsiFile myCachedPsiFile;
      FileElement myOldFile, myNewFile;

      public ReplaceCachedFileTransaction(CachedPsiFile psiFile, FileElement oldFile, FileElement newFile) {
        myCachedPsiFile = psiFile;
        myOldFile = oldFile;
        myNewFile = newFile;
      }

      /// <summary>
      /// The old tree is restored first, so ProjectItem below is read from it; committing it then
      /// raises PsiChanged for the restored file.
      /// </summary>
      public void RollBack() {
        myCachedPsiFile.SetPsiFile(myOldFile);
        IProjectItem prjItem = ProjectItem;
        PsiManagerImpl manager = (PsiManagerImpl) PsiManager.GetInstance(prjItem.GetSolution());
        // Document text and PSI text is consistent, so EMPTY range and emtpy text won't cause textchanged event,
        // but will cause psi changed event
        manager.CommitChangesFromPSI(prjItem, myOldFile, TextRange.InvalidRange, string.Empty);        
      }

      /// <summary>
      /// Reads through GetPsiFile, which asserts if the document has uncommitted edits.
      /// </summary>
      public IProjectItem ProjectItem {
        get { return myCachedPsiFile.GetPsiFile().ProjectItem; }
      }
    }
    
    public override Predefined Predefined {
      get {
        return myPredefined;
      }
    }

    /// <summary>
    /// Subscriptions made here are undone in BeforeSolutionClosed.
    /// </summary>
    public void SolutionBeforeOpened(ISolutionVisitor solutionVisitor) {
      Shell.Shell.Instance.ProjectManager.AddListener(this);
      Shell.Shell.Instance.DocumentManager.DocumentChanged += DocumentManager_DocumentChanged;
    }

    public void AfterSolutionOpened() {}

    public void BeforeSolutionClosed() {
      Shell.Shell.Instance.ProjectManager.RemoveListener(this);
      Shell.Shell.Instance.DocumentManager.DocumentChanged -= DocumentManager_DocumentChanged;
    }

    public void Init() {}

    public void Dispose() {}

    /// <summary>
    /// True only if the file is the very tree cached for its item now; any tree replaced by a full
    /// reparse stops being valid.
    /// </summary>
    public override bool IsValid(IFile file) {
      IProjectItem prjItem = file.ProjectItem;
      CachedPsiFile psiFile = (CachedPsiFile) myCachedPsiFiles[prjItem];
      bool isValid = psiFile != null && psiFile.GetPsiFileUnsafe().Equals(file);
      return isValid;
    }

    /// <summary>
    /// Each project model notification below raises PsiChanged with a null element and
    /// COMPLETELY_NEW, clearing the caches and calling OnCachesChanged with null.
    /// </summary>
    public override void OnItemAdded(IProjectItem prjItem) {
      OnPsiChanged(null, PsiChangedElementType.COMPLETELY_NEW);
    }

    /// <summary>
    /// Drops the dirty mark and the cached file before notifying, so nothing stale remains for the
    /// item.
    /// </summary>
    public override void OnItemRemoved(IProjectItem prjItem) {
      myDirtyProjectItems.Remove(prjItem);
      SetPsiFile(prjItem, null);
      OnPsiChanged(null, PsiChangedElementType.COMPLETELY_NEW);
    }

    /// <summary>
    /// Drops the cached file, so the next access parses again with the language chosen by the new
    /// extension.
    /// </summary>
    public override void OnItemRenamed(IProjectItem prjItem, string oldName) {
      SetPsiFile(prjItem, null);
      OnPsiChanged(null, PsiChangedElementType.COMPLETELY_NEW);
    }

    public override void OnItemMoved(IProjectItem prjItemBeingMoved, IProjectItem oldParent) {
      OnPsiChanged(null, PsiChangedElementType.COMPLETELY_NEW);
    }

    /// <summary>
    /// Projects not treated as assemblies cause no notification.
    /// </summary>
    public override void OnProjectOutputChanged(IProject project) {      
      if (ModuleManager.TreatProjectAsAssembly(project))
        OnPsiChanged(null, PsiChangedElementType.COMPLETELY_NEW);
    }

    public override void OnProjectAdded(IProject prj, ISolutionVisitor projectVisitor) {
      OnPsiChanged(null, PsiChangedElementType.COMPLETELY_NEW);
    }

    /// <summary>
    /// Subscribes so that each item visited after removal goes through OnItemRemoved.
    /// </summary>
    public override void OnProjectRemoved(IProject prj, ISolutionVisitor projectVisitor) {
      projectVisitor.AfterProjectItemVisited += OnAfterProjectItemRemoved;
      OnPsiChanged(null, PsiChangedElementType.COMPLETELY_NEW);
    }

    private void OnAfterProjectItemRemoved(IProjectItem projectItem, ProcessingContext ppc) {
      OnItemRemoved(projectItem);
    }

    /// <summary>
    /// Renaming a project raises no notification.
    /// </summary>
    public override void OnProjectRenamed(IProject prj, string oldName) {
    }

    public override void OnReferenceAdded(IProject prj, IModuleReference reference, IProgressIndicator pi) {
      OnPsiChanged(null, PsiChangedElementType.COMPLETELY_NEW);
    }

    public override void OnReferenceRemoved(IProject prj, IModuleReference reference) {
      OnPsiChanged(null, PsiChangedElementType.COMPLETELY_NEW);
    }

    public override void OnExternalChange(IProjectModelElement projectModelElement) {
      OnPsiChanged(null, PsiChangedElementType.COMPLETELY_NEW);
    }

    /// <summary>
    /// Items with no edits since their last commit, including never-parsed ones, count as
    /// committed.
    /// </summary>
    public override bool IsCommitted(IProjectItem prjItem) {
      return !myDirtyProjectItems.Contains(prjItem);
    }

    /// <summary>
    /// Write-only; CachedPsiFile.GetPsiFile reads the backing field directly.
    /// </summary>
    public override bool IsAccessToUncommittedPsiAllowed {
      set { myIsAccessToUncommittedPsiAllowed = value; }
    }
  }
}
