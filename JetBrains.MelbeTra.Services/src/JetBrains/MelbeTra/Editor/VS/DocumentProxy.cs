/*
 * Fronts one project item with a swappable backing IDocument. Text reads and edits forward to
 * whichever document is current, while change events, the modification stamp, user data and the
 * highlight model stay on the proxy, so subscribers and data survive a swap. SetUnderlyingDocument
 * moves the event hooks from the old document to the new one. When the two texts differ, it also
 * raises a before and after change that spans the whole old text, so listeners see the swap as an
 * ordinary edit. Changes coming from the backing document are re-raised with the proxy as sender
 * and advance the stamp.
 */
using System;

using JetBrains.MelbeTra.Util.Events;
using JetBrains.MelbeTra.Editor.RangeMarkers;
using JetBrains.MelbeTra.Editor.Impl.RangeMarkers;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Shell;

namespace JetBrains.MelbeTra.Editor.VS
{
  internal class DocumentProxy : IDocument, IUserDataHolder
  {
    #region Fields

    /// <summary>
    /// Current backing document. The members below dereference it without a null check, so it must
    /// be non-null whenever they are called.
    /// </summary>
    private IDocument myDocument;

    // Accessing this directly, instead of through Project Manager
    // since Project Manager might call Init methods on the documents

    private IProjectItem myProjectItem;

    /// <summary>
    /// DateTime.Now ticks, taken at construction and again on every forwarded change.
    /// EnsureWritable compares this value before and after its steps to detect that a document was
    /// modified.
    /// </summary>
    private long myLastModificationStamp;

    #endregion

    /// <summary>
    /// User data and the highlight model live on the proxy rather than the backing document, so
    /// they are kept when the document is swapped. SetUnderlyingDocument retargets the highlight
    /// model.
    /// </summary>
    private DefaultUserDataHolderImpl myUserDataHolder = new DefaultUserDataHolderImpl();
    private VSHighlightModel myHighlightModel = new VSHighlightModel();

    public DocumentProxy(IProjectItem projectItem)
    {
      myProjectItem = projectItem;
      myLastModificationStamp = DateTime.Now.Ticks;
      // myDocument is still null at this point, so GetCurrentDocumentImpl returns a new
      // DocumentImpl for the item.
      SetUnderlyingDocument(VSDocumentManager.GetCurrentDocumentImpl(myDocument, myProjectItem));
    }

    #region IDocument - Event handling

    private EventDispatcher myChangedEventDispatcher = new EventDispatcher();
    private EventDispatcher myBeforeChangedEventDispatcher = new EventDispatcher();

    /// <summary>
    /// Raises the given arguments unchanged and leaves the stamp alone, unlike OnDocumentChanged.
    /// </summary>
    protected internal void InvokeDocumentChanged(DocumentChangeEventArgs e)
    {
      myChangedEventDispatcher.RaiseEvent(new object[] {e});
    }

    private void OnDocumentChanged(DocumentChangeEventArgs e)
    {
      // Re-wrapped with this proxy as the document, so listeners never receive the backing object.
      // The stamp is set before raising, so handlers already see the new value.
      DocumentChangeEventArgs eArgs = new DocumentChangeEventArgs(this, e.StartOffset, e.OldLength, e.NewText);
      myLastModificationStamp = DateTime.Now.Ticks;
      myChangedEventDispatcher.RaiseEvent(new object[] { eArgs });
    }

    private void OnBeforeDocumentChanged(DocumentChangeEventArgs e)
    {
      DocumentChangeEventArgs eArgs = new DocumentChangeEventArgs(this, e.StartOffset, e.OldLength, e.NewText);
      myBeforeChangedEventDispatcher.RaiseEvent(new object[] { eArgs });
    }

    /// <summary>
    /// Subscribers are held by the proxy's own dispatcher, not the backing document, which is why
    /// they survive SetUnderlyingDocument.
    /// </summary>
    public event DocumentChangedEventHandler DocumentChanged
    {
      add { myChangedEventDispatcher.AddListener(value); }
      remove { myChangedEventDispatcher.RemoveListener(value); }
    }

    public event DocumentChangedEventHandler BeforeDocumentChanged
    {
      add { myBeforeChangedEventDispatcher.AddListener(value); }
      remove { myBeforeChangedEventDispatcher.RemoveListener(value); }
    }

    #endregion

    #region Underlying document

    /// <summary>
    /// Guards against re-entry. The finally block below clears it even when the swap fails.
    /// </summary>
    private bool myIsInSetUnderlyingDocument = false;

    internal void SetUnderlyingDocument(IDocument newDocument)
    {
      Logger.Assert(! myIsInSetUnderlyingDocument, "This method should not be called recursively");
      myIsInSetUnderlyingDocument = true;
      try 
      {
        // Disconnect from old document
        IDocument oldDocument = myDocument;

        if (oldDocument != null) 
        {
          // Removal with a freshly built delegate works because delegates compare equal by target
          // and method.
          oldDocument.BeforeDocumentChanged -= new DocumentChangedEventHandler(OnBeforeDocumentChanged);
          oldDocument.DocumentChanged -= new DocumentChangedEventHandler(OnDocumentChanged);
        }

        // Check is document changed
        DocumentChangeEventArgs eArgs;

        // The event is built only when both documents exist and their texts differ. It covers the
        // whole old text: for example, old "abc" and new "abxd" give start 0, old length 3, new
        // text "abxd".
        if (oldDocument != null && newDocument != null && oldDocument.GetText() != newDocument.GetText())
          eArgs = new DocumentChangeEventArgs(this, 0, oldDocument.GetTextLength(), newDocument.GetText());
        else
          eArgs = null;

        // Notify listeners about changes
        if (eArgs != null)
          OnBeforeDocumentChanged(eArgs);

        // Set new document
        myDocument = newDocument;
        // The before event has already fired while myDocument still held the old text. From here
        // on, reads through the proxy see the new document.
        myHighlightModel.Document = newDocument;

        if (myDocument != null) 
        {
          // Hooks are attached before the after event is raised, so later edits to the new
          // document are forwarded too.
          myDocument.BeforeDocumentChanged += new DocumentChangedEventHandler(OnBeforeDocumentChanged);
          myDocument.DocumentChanged += new DocumentChangedEventHandler(OnDocumentChanged);
        }

        // Notify listeners about changes
        if (eArgs != null) 
        {
          // Raised under a write lock, after the swap. OnDocumentChanged also advances the stamp
          // here.
          using(WriteLockCookie.Create()) OnDocumentChanged(eArgs);
        }
      } 
      catch (Exception e)
      {
        // Errors are logged and not rethrown, so callers continue. The guard flag is still reset
        // in finally.
        Logger.LogException(new InternalErrorException("Exception while changing document implementation", e));
      }
      finally 
      {
        myIsInSetUnderlyingDocument = false;
      }
    }

    /// <summary>
    /// Non-null only while backed by a VS text stream. IsOpened relies on this.
    /// </summary>
    internal VSDocument VSDocument
    {
      get { 
        return myDocument as VSDocument;
      }
    }

    internal IDocument UnderlyingDocument
    {
      get { return myDocument; }
    }

    #endregion

    #region IDocument members

    /// <summary>
    /// Markers are created against the proxy, because VSDocument itself throws
    /// NotSupportedException for CreateRangeMarker.
    /// </summary>
    public IRangeMarker CreateRangeMarker(TextRange range)
    {
      return RangeMarkersManager.Instance.CreateRangeMarker(this, range);
    }

    public IBuffer Buffer
    {
      get { return myDocument.Buffer; }
    }

    public void InsertText(int offset, string text)
    {      
      myDocument.InsertText(offset, text);
    }

    public void DeleteText(TextRange fromRange)
    {
      myDocument.DeleteText(fromRange);    
    }

    public void ReplaceText(TextRange atRange, string text)
    {
      myDocument.ReplaceText(atRange, text);
    }

    public IProjectItem ProjectItem
    {
      get
      {
        return myProjectItem;
      }
    }

    public bool Dirty
    {
      get
      {
        return myDocument.Dirty;
      }
    }

    public bool IsReadOnly
    {
      get
      {
        return myDocument.IsReadOnly;
      }
    }

    public bool IsOpened
    {
      get
      {
        return VSDocument != null;
      }
    }

    public char[] GetChars()
    {
      return myDocument.GetChars();
    }

    public string GetText()
    {
      return myDocument.GetText();
    }

    public string GetText(TextRange fromRange)
    {
      return myDocument.GetText(fromRange);
    }

    public string GetLine(int lineNumber)
    {
      return myDocument.GetLine(lineNumber);
    }

    public DocumentCoords GetCoordsByOffset(int offset)
    {
      return myDocument.GetCoordsByOffset(offset);
    }

    public int GetOffsetByCoords(DocumentCoords coords)
    {
      return myDocument.GetOffsetByCoords(coords);
    }

    public int GetLineStartOffset(int line)
    {
      return myDocument.GetLineStartOffset(line);
    }

    public int GetLineEndOffset(int line)
    {
      return myDocument.GetLineEndOffset(line);
    }

    public int GetLineCount()
    {
      return myDocument.GetLineCount();
    }

    public int GetTextLength()
    {
      return myDocument.GetTextLength();
    }

    /// <summary>
    /// Owned by the proxy, so the value does not reset when the backing document is swapped.
    /// </summary>
    public long LastModificationStamp
    {
      get
      {
        return myLastModificationStamp;
      }
    }

    public void PutData<T>(Key<T> key, T val) where T : class
    {
      myUserDataHolder.PutData(key, val);
    }

    public T GetData<T>(Key<T> key) where T : class
    {
      return myUserDataHolder.GetData(key);
    }

    public void PutData(Key key, object val)
    {
      myUserDataHolder.PutData(key,val);
    }

    public object GetData(Key key)
    {
      return myUserDataHolder.GetData(key);
    }

    public void ExecuteAfterDocumentChanged(JetBrains.MelbeTra.Shell.Action action)
    {
      myDocument.ExecuteAfterDocumentChanged(action);
    }

    /// <summary>
    /// Only events queued on the proxy's dispatcher are delivered, not those of the backing
    /// document.
    /// </summary>
    public void DispatchPendingDocumentChangedEvents(Delegate listener)
    {
      myChangedEventDispatcher.DispatchPendingEvents(listener);
    }

    #endregion

    public void NotifyExternalChange()
    {
      myDocument.NotifyExternalChange();
    }

    public void Dump(System.IO.StreamWriter to)
    {
      myDocument.Dump(to);
    }

    public IHighlightModel HighlightModel
    {
      get { return myHighlightModel; }
    }
  }

}
