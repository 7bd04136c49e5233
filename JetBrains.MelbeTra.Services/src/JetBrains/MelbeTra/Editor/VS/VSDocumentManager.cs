/*
 * Gives out one DocumentProxy per project item and relays every proxy's change events through its
 * own manager-level events. When a VS text buffer is connected, the matching EnvDTE document and
 * project item are resolved, and a VSDocument over that buffer is swapped into the proxy. The
 * buffer is also recorded against the proxy. Disconnecting swaps a DocumentImpl back in and
 * disposes the VSDocument. Init must run first: it fetches the running document table and other VS
 * services and subscribes to project-manager events that prune the proxy cache. EnsureWritable
 * asks VS to make files editable and uses modification stamps to report whether documents changed
 * along the way.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;

using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.TextManager.Interop;
using EnvDTE;

using Microsoft.VisualStudio.VSIP;
using Microsoft.VisualStudio.VSIP.Helper;

using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Util.Events;

using JetBrains.MelbeTra.Component;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Shell.VS;
using JetBrains.MelbeTra.Editor.Impl;

using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.ProjectModel.VS;

namespace JetBrains.MelbeTra.Editor.VS
{
  /// <summary>
  /// Implementation of IDocumentManager for VS.
  /// </summary>
  internal class VSDocumentManager : IDocumentManager, IShellComponent, IComponent, IDisposable
  {
    /// <summary>
    /// These services are assigned in Init, so the lookups and EnsureWritable depend on Init having
    /// run.
    /// </summary>
    private IVsRunningDocumentTable myRDT;
    private EnvDTE.IVsExtensibility myExtensibilityService;
    private IVsQueryEditQuerySave2 myQueryEditSaveService;

    // Makes sure not to creat more than one DocumentProxy object
    // for a given IProjectItem
    private WeakHashtable myCachedDocuments = new WeakHashtable(10);

    // Initialize with count of about the number of files that is likely
    // to be opened at the same time
    private Hashtable myTextBufferToDocumentProxy = new Hashtable(10);

    #region Constructor, shutdown  etc

    /// <summary>
    /// Does no work. All setup happens in Init.
    /// </summary>
    public VSDocumentManager(IShell shell)
    {
    }

    #region Proxy objects

    /// <summary>
    /// Runs under a lock so two callers cannot create separate proxies for the same item. The
    /// manager's relays are attached only when a proxy is created, so each change reaches manager
    /// listeners once.
    /// </summary>
    private DocumentProxy GetDocumentProxy(IProjectItem projectItem)
    {
      lock(myCachedDocuments)
      {
        DocumentProxy result = (DocumentProxy) myCachedDocuments[projectItem];
        if (result == null)
        {
          result = new DocumentProxy(projectItem);
          result.DocumentChanged += new DocumentChangedEventHandler(OnDocumentChanged);
          result.BeforeDocumentChanged += new DocumentChangedEventHandler(OnBeforeDocumentChanged);
          myCachedDocuments[projectItem] = result;
        }
        return result;
      }
    }
        
    #endregion

    #region Event handling

    /// <summary>
    /// Manager-level dispatchers that receive every proxy's events through OnDocumentChanged and
    /// OnBeforeDocumentChanged.
    /// </summary>
    private EventDispatcher myDocumentChangedDispatcher = new EventDispatcher();
    private EventDispatcher myBeforeDocumentChangedDispatcher = new EventDispatcher();

    public IDocument GetDocument(IProjectItem projectItem)
    {
      return GetDocumentProxy(projectItem);
    }

    public event DocumentChangedEventHandler DocumentChanged
    {
      add { myDocumentChangedDispatcher.AddListener(value); }
      remove { myDocumentChangedDispatcher.RemoveListener(value); }
    }

    public event DocumentChangedEventHandler BeforeDocumentChanged
    {
      add { myBeforeDocumentChangedDispatcher.AddListener(value); }
      remove { myBeforeDocumentChangedDispatcher.RemoveListener(value); }
    }

    private void OnBeforeDocumentChanged(DocumentChangeEventArgs d)
    {
      myBeforeDocumentChangedDispatcher.RaiseEvent(new object[] { d });
    }

    private void OnDocumentChanged(DocumentChangeEventArgs d)
    {
      myDocumentChangedDispatcher.RaiseEvent(new object[] { d });
    }
    #endregion

    public void OnShellStartup()
    {
    }

    public void Init()
    {
      Microsoft.VisualStudio.VSIP.Helper.ServiceProvider serviceProvider = VSConnectivity.GetServiceProvider();

      myRDT = (IVsRunningDocumentTable) serviceProvider.GetService(typeof (SVsRunningDocumentTable));
      myExtensibilityService = (EnvDTE.IVsExtensibility) serviceProvider.GetService(typeof (EnvDTE.IVsExtensibility));
      myQueryEditSaveService = (IVsQueryEditQuerySave2) serviceProvider.GetService(typeof (SVsQueryEditQuerySave));

      // These subscriptions keep the cache in step with the project model. Dispose removes the
      // same four handlers.
      Shell.Shell.Instance.ProjectManager.ItemRemoved += new ItemRemovedEventHandler(OnProjectItemRemoved);
      Shell.Shell.Instance.ProjectManager.ProjectRemoved += new ProjectRemovedEventHandler(ProjectManager_ProjectRemoved);
      Shell.Shell.Instance.ProjectManager.SolutionBeforeClose += new SolutionBeforeCloseEventHandler(ProjectManager_SolutionBeforeClose);
      Shell.Shell.Instance.ProjectManager.ExternalChange += new ExternalChangeEventHandler(ProjectManager_ExternalChange);
    }

    public void Dispose()
    {
      Shell.Shell.Instance.ProjectManager.ItemRemoved -= new ItemRemovedEventHandler(OnProjectItemRemoved);
      Shell.Shell.Instance.ProjectManager.ProjectRemoved -= new ProjectRemovedEventHandler(ProjectManager_ProjectRemoved);
      Shell.Shell.Instance.ProjectManager.SolutionBeforeClose -= new SolutionBeforeCloseEventHandler(ProjectManager_SolutionBeforeClose);
      Shell.Shell.Instance.ProjectManager.ExternalChange -= new ExternalChangeEventHandler(ProjectManager_ExternalChange);

      // Only buffers still recorded as connected get their VSDocument disposed.
      foreach(DocumentProxy docProxy in myTextBufferToDocumentProxy.Values)
      {
        VSDocument vsDocument = docProxy.VSDocument;
        if (vsDocument != null)
          vsDocument.Dispose();
      }
    }

    #endregion

    #region Access to VS services

    /// <summary>
    /// Resolves a running-document cookie to document data, then to a text buffer, then to the
    /// mapped proxy's VSDocument. It returns null at any missing step. An exception from
    /// GetDocumentInfo is logged silently and leaves the data pointer at zero.
    /// </summary>
    internal VSDocument GetVSDocument(uint docCookie)
    {
      uint pdwReadLocks, pdwEditLocks, pdwFlags, pItemid;
      string pbstrMkDocument;
      IVsHierarchy ppHier;
      IntPtr ppunkDocData = IntPtr.Zero;

      try {
        myRDT.GetDocumentInfo(docCookie,
                              out pdwReadLocks, out pdwEditLocks, out pdwFlags,
                              out pbstrMkDocument, out ppHier, out pItemid, out ppunkDocData);
      } catch(Exception e)
      {
        Logger.LogExceptionSilently(e);
      }

      IVsTextBuffer pBuffer = null;

      if (ppunkDocData != IntPtr.Zero)
      {
        pBuffer = Marshal.GetObjectForIUnknown(ppunkDocData) as VsTextBuffer;
      }

      if (pBuffer != null)
      {
        DocumentProxy docProxy = (DocumentProxy) myTextBufferToDocumentProxy[pBuffer];
        if (docProxy == null)
          return null;
        else
          return docProxy.VSDocument;
      }

      return null;
    }

    /// <summary>
    /// With firstTime false, only the proxy is returned. With true, a VSDocument is built on the
    /// buffer and swapped in.
    /// </summary>
    internal DocumentProxy ConnectToTextBuffer(VsTextBuffer textBuffer, bool firstTime)
    {
      // Get EnvDTE.Document
      EnvDTE.Document vsDocument = GetDocumentByTextBuffer(textBuffer);
      if (vsDocument == null)
        return null;

      // Get project item
      IProjectItem projectItem = null;
      if (vsDocument.ProjectItem != null)
        projectItem = VSProjectManager.GetProjectItemByVSProjectItem(vsDocument.ProjectItem);
      if (projectItem == null)
        // Create project item replacement
        projectItem = VSProjectManager.GetMissingProjectItem(vsDocument.FullName);

      if (projectItem == null)
        return null;

      // Initialize item
      DocumentProxy docProxy = GetDocumentProxy(projectItem);

      if (docProxy != null)
      {
        if (firstTime)
        {
          VSDocument document = new VSDocument(this, textBuffer as IVsTextStream, projectItem);
          docProxy.SetUnderlyingDocument(document);
          // This mapping is what GetVSDocument, DisconnectFromTextBuffer and Dispose look up.
          myTextBufferToDocumentProxy[textBuffer] = docProxy;
        }
      }
      
      return docProxy;
    }

    internal void DisconnectFromTextBuffer(VsTextBuffer textBuffer)
    {
      // Handle replacements
      DocumentProxy docProxy = (DocumentProxy) myTextBufferToDocumentProxy[textBuffer];
      if (docProxy == null)
        return;
      IProjectItem projectItem = docProxy.ProjectItem;
      if (projectItem != null)
      {
        // The old document is captured before the swap and disposed after it. By then the proxy
        // has already unhooked its events, and the swap can still read the old text for its
        // comparison.
        IDisposable pendingDisposable = docProxy.UnderlyingDocument as IDisposable;
        
        // A null argument makes this a new DocumentImpl. SetUnderlyingDocument raises a whole-text
        // change if that text differs from the buffer's.
        docProxy.SetUnderlyingDocument(GetCurrentDocumentImpl(null, docProxy.ProjectItem));
        
        if (pendingDisposable != null)
          pendingDisposable.Dispose();

        myTextBufferToDocumentProxy.Remove(textBuffer);
      }
    }

    #endregion

    #region Dispose cached documents

    /// <summary>
    /// Drops only the cached proxy. The buffer mapping is left alone.
    /// </summary>
    private void OnProjectItemRemoved(IProjectItem prjItem)
    {
      myCachedDocuments.Remove(prjItem);
    }

    /// <summary>
    /// Hooks the visitor so that each item of the removed project is dropped from the cache as it
    /// is visited.
    /// </summary>
    private void ProjectManager_ProjectRemoved(IProject prj, ISolutionVisitor projectVisitor)
    {
      // Remove IProjectItems from cache
      projectVisitor.AfterProjectItemVisited += new ProjectItemVisitedHandler(OnAfterProjectItemVisited);
    }

    // Remove IProjectItems from cache
    private void OnAfterProjectItemVisited(IProjectItem projectItem, ProcessingContext ppc)
    {
      OnProjectItemRemoved(projectItem);
    }

    private void ProjectManager_SolutionBeforeClose(ISolution solution)
    {
      // Clear out all caches
      myCachedDocuments.Clear();
    }

    #endregion

    #region Creating new IDocument implementations for new project items

    /// <summary>
    /// Returns the given document when present, and otherwise a new DocumentImpl for the item.
    /// </summary>
    internal static IDocument GetCurrentDocumentImpl(IDocument doc, IProjectItem projectItem)
    {
      if (doc == null)
        return new DocumentImpl(projectItem);
      else 
        return doc;
    }

    #endregion

    /// <summary>
    /// Yields null if the registered IDocumentManager is not a VSDocumentManager.
    /// </summary>
    public static VSDocumentManager GetInstance()
    {
      return ((IComponentContainer) Shell.Shell.Instance).GetComponent(typeof (IDocumentManager)) as VSDocumentManager;
    }
    #region EnvDTE document(s)

    internal EnvDTE.Document GetDocumentByTextView(IVsTextView textView)
    {
      IVsTextLines lines;
      textView.GetBuffer(out lines);
      return GetDocumentByTextBuffer(lines as VsTextBuffer);
    }

    internal EnvDTE.Document GetDocumentByTextBuffer(VsTextBuffer textBuffer)
    {
      string fileName = VSDocument.GetFileNameFromTextBuffer(textBuffer);
      return GetDocumentByFileName(fileName);
    }

    /// <summary>
    /// Any exception during the lookup makes this return null without logging.
    /// </summary>
    internal EnvDTE.Document GetDocumentByFileName(string fileName)
    {
      try {
        IVsHierarchy ppHier;
        uint dummy, pItemid;
        IntPtr ppunkDocData;

        myRDT.FindAndLockDocument(0, fileName, out ppHier, out dummy, out ppunkDocData, out pItemid);

        return myExtensibilityService.GetDocumentFromDocCookie((int) pItemid);

      } catch(Exception) {
        return null;
      }
    }

    /// <summary>
    /// Unlike GetDocumentByFileName, a failure here is logged before null is returned.
    /// </summary>
    internal VsTextBuffer GetBufferByFileName(string fileName)
    {
      try {
        IVsHierarchy ppHier;
        uint dummy, pItemid;
        IntPtr ppunkDocData;

        myRDT.FindAndLockDocument(0, fileName, out ppHier, out dummy, out ppunkDocData, out pItemid);
        VsTextBuffer buffer = Marshal.GetObjectForIUnknown(ppunkDocData) as VsTextBuffer;
        return buffer;
      } catch(Exception e) {
        Logger.LogException(e);
        return null;
      }
    }


    private enum VSQueryEditResult {
      QER_EditOK = 0,
      QER_EditNotOK = 1,
      QER_NoEdit_UserCanceled = 1,
    }

    private enum VSQueryEditFlags {
      QEF_AllowInMemoryEdits = 0x00000000,
      QEF_ForceInMemoryEdits = 0x00000001,
      QEF_DisallowInMemoryEdits = 0x00000002,
      QEF_SilentMode = 0x00000004,
      QEF_ImplicitEdit = 0x00000008,
      QEF_ReportOnly = 0x00000010,
      QEF_NoReload = 0x00000020,
      QEF_ForceEdit_NoPrompting = 0x00000040
    };
    #endregion

    #region EnsureWritable
    
    public EnsureWritableResult EnsureWritable(IDocument document)
    {
      return EnsureWritable(new IDocument[] {document});
    }

    /// <summary>
    /// Records each document's stamp and opens any document not yet in an editor. It then asks VS
    /// to make every file location editable. A nonzero result returns FAILURE outright. Otherwise a
    /// stamp that moved, either after opening or after the query, gives CHANGES_DETECTED. For
    /// example, if one of two documents changes while its editor opens and the query succeeds, the
    /// result is CHANGES_DETECTED.
    /// </summary>
    public EnsureWritableResult EnsureWritable(IDocument[] documents)
    {
      ProjectModel.Impl.SolutionBase.BeforeMadeWritable(documents);
      long[] stampsBefore = new long[documents.Length];
      for(int i = 0; i < stampsBefore.Length; ++ i)
      {
        stampsBefore[i] = documents[i].LastModificationStamp;
        if (! Shell.Shell.Instance.EditorManager.IsOpenedInEditor(documents[i]))
          Shell.Shell.Instance.EditorManager.OpenEditor(documents[i]);
      }

      EnsureWritableResult result = EnsureWritableResult.SUCCESS;

      for(int i = 0; i  < stampsBefore.Length; ++ i)
      {
        if (stampsBefore[i] != documents[i].LastModificationStamp)
          result = EnsureWritableResult.CHANGES_DETECTED;
      }

      // Every document must have a ProjectItem, since its Location is read without a check.
      string[] locations = new string[stampsBefore.Length];
      for(int i = 0; i < locations.Length; ++ i)
      {
        locations[i] = documents[i].ProjectItem.Location;
      }

      uint fResult, flagsOut;

      myQueryEditSaveService.QueryEditFiles(
        0,
        stampsBefore.Length,
        locations,
        null,
        null,
        out fResult,
        out flagsOut);

      if (fResult != 0)
        return EnsureWritableResult.FAILURE;

      for(int i = 0; i  < stampsBefore.Length; ++ i)
      {
        if (stampsBefore[i] != documents[i].LastModificationStamp)
          result = EnsureWritableResult.CHANGES_DETECTED;
      }

      return result;
    }

    #endregion

    /// <summary>
    /// Only events queued on the manager's dispatcher are delivered, not those of individual
    /// proxies.
    /// </summary>
    public void DispatchPendingDocumentChangedEvents(Delegate listener)
    {
      myDocumentChangedDispatcher.DispatchPendingEvents(listener);
    }

    private void ProjectManager_ExternalChange(IProjectModelElement changedElement)
    {
      if (changedElement is IProjectItem)
      { 
        // Creates and caches a proxy if none exists yet, then forwards the notification to its
        // backing document.
        DocumentProxy proxy = GetDocumentProxy((IProjectItem) changedElement);
        proxy.NotifyExternalChange();
      }
    }
  }
}
