/*
 * Tracks the host IDE's text views as VSEditor objects and raises open, close, activation,
 * focus-lost and key-press events for them. Views arrive through two callbacks, text manager view
 * registration and the running document table's first window show, and both lead into
 * OnTextViewOpened. That method connects the view's buffer to a document proxy and records the
 * editor in three collections: a set of all editors, a view-to-editor map and a
 * buffer-to-editor-list map. DoCloseEditor reverses this, and the buffer is disconnected from the
 * document manager when the last tracked view on it unregisters. Init must run before the other
 * members, since it fetches the host services and subscribes to events; Dispose undoes those
 * subscriptions and closes every tracked editor.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.TextManager.Interop;
using Microsoft.VisualStudio.VSIP;
using EnvDTE;
using JetBrains.MelbeTra.CodeInsight.Highlighting.Vs;
using JetBrains.MelbeTra.CodeInsight.VS;
using JetBrains.MelbeTra.Component;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.ProjectModel.VS;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Util;
using JetBrains.UI.Interop;

namespace JetBrains.MelbeTra.Editor.VS
{
  /// <summary>
  /// Implements the editor manager and also takes text manager events, running document table
  /// events and XML configuration for marker types, so one instance is both the registry of editors
  /// and the sink for the host callbacks that fill it.
  /// </summary>
  internal class VSEditorManager : IEditorManager, IVsTextManagerEvents, IVsRunningDocTableEvents3, IXmlConfigurable, IXmlRegistrable
  {
    /// <summary>
    /// Timer interval in milliseconds between caret ticks forwarded to the active editor.
    /// </summary>
    const int CARET_LISTEN_PERIOD = 100;

    /// <summary>
    /// The shell argument is not stored; services are fetched later, in Init.
    /// </summary>
    public VSEditorManager (IShell shell)
    {
    }

    internal ICustomEditorWindowHandler EditPanePainter
    {
      get { return myCustomEditPanePainter; }
    }

    /// <summary>
    /// Returns 0 when the buffer has no entry; lists are dropped once empty, so 0 means no editor
    /// and 1 means the caller is looking at the last one.
    /// </summary>
    private int GetEditorsCount (VsTextBuffer textBuffer)
    {
      ArrayList list = (ArrayList) myTextBufferToEditorsMap[textBuffer];
      if (list != null)
        return list.Count;
      return 0;
    }

    /// <summary>
    /// Returns null for a view that was never tracked or was already removed.
    /// </summary>
    internal VSEditor GetEditorByTextView (IVsTextView textView)
    {
      return (VSEditor) myTextViewToEditorMap[textView];
    }

    internal IVsTextManager VsTextManager
    {
      get { return myTextManager; }
    }

    /// <summary>
    /// Adds the editor to all three collections and hooks its KeyPressed, so keystrokes pass
    /// through this manager's handler chain. The callers reject a null buffer before reaching here,
    /// which matters because Hashtable refuses null keys.
    /// </summary>
    VSEditor CreateEditorForTextView (IVsTextView textView, DocumentProxy document)
    {
      VSEditor editor = new VSEditor (this, textView, document);

      myTextViewToEditorMap [textView] = editor;
      VsTextBuffer textBuffer = GetTextBufferFromView (textView);
      ArrayList editors = (ArrayList) myTextBufferToEditorsMap [textBuffer];
      if (editors == null)
      {
        editors = new ArrayList();
        myTextBufferToEditorsMap [textBuffer] = editors;
      }
      editors.Add (editor);
      myEditors.Add (editor);

      editor.KeyPressed += new KeyPressedEventHandler (editor_KeyPressed);
      return editor;
    }

    /// <summary>
    /// Undoes CreateEditorForTextView's bookkeeping. A buffer's list is removed when it empties, so
    /// IsOpenedInEditor and GetEditorsCount stop counting that buffer.
    /// </summary>
    void RemoveEditorForTextView (IVsTextView textView)
    {
      VSEditor editor = GetEditorByTextView (textView);
      if (editor != null)
        myEditors.Remove (editor);
      myTextViewToEditorMap.Remove (textView);

      VsTextBuffer textBuffer = GetTextBufferFromView (textView);
      ArrayList editors = (ArrayList) myTextBufferToEditorsMap [textBuffer];
      if (editors != null && editor != null)
      {
        editors.Remove (editor);
        if (editors.Count == 0)
          myTextBufferToEditorsMap.Remove (textBuffer);
      }
    }

    public EditorSettings EditorSettings
    {
      get { return myCurrentEditorSettings; }
    }

    public event EditorOpenedEventHandler EditorOpened;
    public event EditorClosingEventHandler EditorClosing;
    public event EditorActivatedEventHandler EditorActivated;
    public event EditorLostFocusEventHandler EditorLostFocus;
    /// <summary>
    /// Each new handler is inserted at the front, so the newest subscriber runs first. Example: A
    /// subscribes, then B; B sees the key first, and if it sets Handled, A is never called.
    /// </summary>
    public event KeyPressedEventHandler KeyPressed
    {
      add { myKeyPressEventHandlers.Insert (0, value); }
      remove { myKeyPressEventHandlers.Remove (value); } 
    } 

    /// <summary>
    /// Reads the C# language preferences and the text editor font preferences in one call. The
    /// category GUID is copied into unmanaged memory because the preference struct holds a pointer
    /// to it; the memory is freed at the end of the using block, after the call returns. A failing
    /// call is logged, leaving the struct fields at their defaults.
    /// </summary>
    private EditorSettings GetEditorSettingsFromVS()
    {
      FONTCOLORPREFERENCES[] fcpA = new FONTCOLORPREFERENCES [1];
      LANGPREFERENCES[] lpA = new LANGPREFERENCES [1];
      // Find preferences for the C# language
      lpA[0].guidLang = ourCSharpLanguageServiceGuid;
      // Find font preferences
      fcpA[0].pguidColorService = IntPtr.Zero;
      using ( UnmanagedAllocWrapper wrapper= new UnmanagedAllocWrapper (ourTextEditorFontsAndColorsCategoryGuid) )
      {
        fcpA[0].pguidColorCategory = fcpA[0].pguidFontCategory = wrapper.Pointer;

        try 
        {
          myTextManager.GetUserPreferences (null, null, lpA, fcpA);

        } 
        catch (Exception ex) 
        {
          Logger.LogException (ex);
        }
      }
      {
        Font normalFont = null;
        Font italicFont = null;
        try
        {
          // FromHfont throws on a handle it cannot use, for instance when the preference call
          // failed; the font then stays null.
          normalFont = Font.FromHfont (fcpA[0].hRegularViewFont);
        }
        catch
        {
        }

        try
        {
          italicFont = Font.FromHfont (fcpA[0].hBoldViewFont);
        }
        catch
        {
        }


        // fInsertTabs arrives as an integer flag, so only the value 1 means insert tabs.
        return new EditorSettings (normalFont, italicFont, lpA[0].uTabSize, lpA[0].fInsertTabs == 1, lpA[0].uIndentSize);

      }
    }

    internal CharTypedHandler CharTypedHandler
    {
      get { return myCharTypedHandler; }
      set { myCharTypedHandler = value; }
    }

    public IEditor GetActiveEditor()
    {
      return myActiveEditor;
    }

    public IEditor[] GetAllEditors()
    {
      // Returns a new array, so callers such as Dispose can close editors while looping without
      // changing the collection they iterate.
      return (IEditor[]) myEditors.ToArray (typeof (IEditor));
    }

    /// <summary>
    /// The editor is looked up only after Show, because this method creates no editor itself;
    /// editors come from the view registration and first-show callbacks. Returns null if the frame
    /// cannot be opened or no tracked editor exists for its view.
    /// </summary>
    public IEditor OpenEditor (string fullFileName)
    {
      try
      {
        Guid primaryViewGuid = Microsoft.VisualStudio.VSIP.NativeMethods.LOGVIEWID_Primary;
        IVsWindowFrame windowFrame = OpenWindowFrame (fullFileName, ref primaryViewGuid);
        if (windowFrame == null)
          return null;
        windowFrame.Show();
        IVsTextView textView = GetTextViewFromWindowFrame (windowFrame);
        return GetEditorByTextView (textView);
      }
      catch
      {
        return null;
      }
    }

    /// <summary>
    /// Opens the file through its owning project; the frame is the only output kept, and any
    /// exception turns into null.
    /// </summary>
    IVsWindowFrame OpenWindowFrame (string fullFileName, ref Guid viewGuid)
    {
      try
      {
        uint itemID;
        Microsoft.VisualStudio.OLE.Interop.IServiceProvider provider;
        IVsUIHierarchy hierarchy;
        IVsWindowFrame windowFrame;
        myVsOpenDocument.OpenDocumentViaProject (fullFileName, ref viewGuid, out provider, out hierarchy, out itemID, out windowFrame);
        return windowFrame;
      }
      catch
      {
        return null;
      }
    }

    /// <summary>
    /// Editors this manager does not track, or that are not VSEditor instances, are ignored.
    /// </summary>
    public void CloseEditor (IEditor editor)
    {
      if (myEditors.Contains (editor))
      {
        VSEditor vsEditor = editor as VSEditor;
        if (vsEditor != null)
        {
          IVsWindowFrame windowFrame = vsEditor.GetWindowFrame();
          if (windowFrame != null)
          {
            windowFrame.CloseFrame ((uint) __FRAMECLOSE.FRAMECLOSE_NoSave | (uint) __FRAMECLOSE.FRAMECLOSE_PromptSave);
          }
        }
      }

    }

    /// <summary>
    /// Returns null, not an empty list, when the buffer has no editors.
    /// </summary>
    internal ArrayList GetEditorsByVsDocument (VSDocument vsDocument)
    {
      VsTextBuffer textBuffer = vsDocument.VsTextBuffer as VsTextBuffer;
      return (ArrayList) myTextBufferToEditorsMap [textBuffer];

    }

    /// <summary>
    /// Only a DocumentProxy wrapping a VSDocument can have editors here; any other document yields
    /// null.
    /// </summary>
    ArrayList GetEditorsByDocument (IDocument document)
    {
      DocumentProxy documentProxy = document as DocumentProxy;
      if (documentProxy == null)
        return null;

      VSDocument vsDocument = documentProxy.UnderlyingDocument as VSDocument;
      if (vsDocument == null)
        return null;
      return GetEditorsByVsDocument (vsDocument);

    }

    /// <summary>
    /// True exactly when the buffer still has a non-empty editor list.
    /// </summary>
    public bool IsOpenedInEditor (IDocument document)
    {
      return (GetEditorsByDocument (document) != null);
    }

    /// <summary>
    /// The shared empty VSEditor array is returned as IEditor[] through array covariance.
    /// </summary>
    public IEditor [] GetEditors (IDocument document)
    {
      ArrayList list = GetEditorsByDocument (document);

      if (list == null)
        return ourEmptyEditors;
      else
        return (IEditor[]) list.ToArray (typeof (IEditor));
    }

    /// <summary>
    /// Reopens the document by its project item's file location.
    /// </summary>
    public IEditor OpenEditor (IDocument document)
    {
      return OpenEditor (document.ProjectItem.Location); 
    }

    /// <summary>
    /// Asks the text manager for the buffer's active view; the 0 argument means the view need not
    /// have focus. Returns null when that view is not tracked or the call throws.
    /// </summary>
    internal IEditor GetActiveEditor (VSDocument vsDocument)
    {
      IVsTextView textView;
      try
      {
        myTextManager.GetActiveView (
          0,
          vsDocument.VsTextBuffer as VsTextBuffer,
          out textView);
        return GetEditorByTextView (textView);
      }
      catch
      {
        return null;
      }
    }

    /// <summary>
    /// Enumerates in two steps, first the count and then a Next call that fills an array of that
    /// size. Any failure gives the shared empty array.
    /// </summary>
    private IVsTextView[] GetTextViews (VsTextBuffer textBuffer)
    {
      try
      {
        IVsEnumTextViews enumViews;
        myTextManager.EnumViews (textBuffer, out enumViews);
        uint nViews = 1;
        enumViews.GetCount (ref nViews);
        IVsTextView[] textViews = new IVsTextView [(int) nViews];
        uint nActual = 1;
        enumViews.Next (nViews, textViews, ref nActual);
        return textViews;
      }
      catch
      {
        return ourEmptyTextViews;
      }
    }


    /// <summary>
    /// Removing a fresh delegate works because delegate equality compares target and method.
    /// </summary>
    private void DisconnectFromEditor (VSEditor editor)
    {
      editor.KeyPressed -= new KeyPressedEventHandler (editor_KeyPressed);
      editor.Dispose();
    }

    /// <summary>
    /// EditorClosing is raised while the editor is still registered, so listeners can still query
    /// it. Only after that is it removed from the maps, unhooked and disposed; a throwing listener
    /// is logged and does not stop the close.
    /// </summary>
    private void DoCloseEditor (VSEditor editor)
    {
      if (EditorClosing != null)
      {
        try
        {
          EditorClosing (editor);
        }
        catch (Exception e)
        {
          Logger.LogException (e);
        }
      }
      RemoveEditorForTextView (editor.VsTextView);

      DisconnectFromEditor (editor);
      myEditors.Remove (editor);
        

      // Clearing the active editor keeps myTimer_Tick from calling into a disposed editor.
      if (myActiveEditor == editor)
        myActiveEditor = null;
    }

    /// <summary>
    /// Takes the host's text manager, document services and preferences, and listens to its text
    /// views, running documents and Save As command; the timer passes caret ticks to the active
    /// editor.
    /// </summary>
    public void Init()
    {
      Microsoft.VisualStudio.VSIP.Helper.ServiceProvider serviceProvider = Shell.VS.VSConnectivity.GetServiceProvider();
      myTextManager = (IVsTextManager) serviceProvider.GetService (typeof (SVsTextManager));
      myVsOpenDocument = (IVsUIShellOpenDocument) serviceProvider.GetService (typeof (SVsUIShellOpenDocument));
      myRDT = (IVsRunningDocumentTable) serviceProvider.GetService (typeof (SVsRunningDocumentTable));

      // Must follow the text manager lookup above, since reading the settings goes through
      // myTextManager.
      myCurrentEditorSettings = GetEditorSettingsFromVS();
      myEditorWindowHandler = new VSEditorWindowHandler (EDIT_PANE_KEY);
      // The manager's own window handler becomes the edit pane painter unless something replaces
      // it later.
      SetCustomWindowHandler (EDIT_PANE_KEY, myEditorWindowHandler);

      // The cookie keeps the text manager subscription alive; Dispose disposes it to unsubscribe.
      myTextManagerEventsCookie = new NativeMethods.ConnectionPointCookie (myTextManager, this, typeof (IVsTextManagerEvents));
      // The returned cookie is the only way to unadvise in Dispose.
      myRDT.AdviseRunningDocTableEvents (this, out myRDTEventsCookie);

      IProjectManager projectManager = Shell.Shell.Instance.ProjectManager;
      projectManager.ItemMoved += new ItemMovedEventHandler (projectManager_ItemMoved);
      projectManager.ItemRenamed += new ItemRenamedEventHandler (projectManager_ItemRenamed);

      // When the Save As command is not found, its events are simply not hooked.
      EnvDTE.Command saveAsCommand = Shell.VS.VSConnectivity.GetCommandByName (SAVE_AS_COMMAND);
      if (saveAsCommand != null)
      {
        mySaveAsCommandEvents = Shell.VS.VSConnectivity.ApplicationObject.Events.get_CommandEvents (saveAsCommand.Guid, saveAsCommand.ID);
        mySaveAsCommandEvents.BeforeExecute += new _dispCommandEvents_BeforeExecuteEventHandler (mySaveAsCommandEvents_BeforeExecute);
        mySaveAsCommandEvents.AfterExecute += new _dispCommandEvents_AfterExecuteEventHandler (mySaveAsCommandEvents_AfterExecute);
      }

      myTimer.Interval = CARET_LISTEN_PERIOD;
      myTimer.Tick += new EventHandler (myTimer_Tick);
      myTimer.Start();
    }

    /// <summary>
    /// Reverses Init: the timer stops first so no tick reaches an editor being closed, then
    /// subscriptions are removed, then each editor is closed, raising EditorClosing for it.
    /// </summary>
    public void Dispose()
    {
      myTimer.Stop();
      myTimer.Tick -= new EventHandler (myTimer_Tick);

      if (mySaveAsCommandEvents != null)
      {
        mySaveAsCommandEvents.BeforeExecute -= new _dispCommandEvents_BeforeExecuteEventHandler (mySaveAsCommandEvents_BeforeExecute);
        mySaveAsCommandEvents.AfterExecute -= new _dispCommandEvents_AfterExecuteEventHandler (mySaveAsCommandEvents_AfterExecute);
        mySaveAsCommandEvents = null;
      }

      IProjectManager projectManager = Shell.Shell.Instance.ProjectManager;
      projectManager.ItemMoved -= new ItemMovedEventHandler (projectManager_ItemMoved);
      projectManager.ItemRenamed -= new ItemRenamedEventHandler (projectManager_ItemRenamed);

      myRDT.UnadviseRunningDocTableEvents (myRDTEventsCookie);
      myTextManagerEventsCookie.Dispose();

      foreach (VSEditor editor in GetAllEditors())
        DoCloseEditor (editor);
      myEditorWindowHandler.Dispose();
    }

    public void OnShellStartup()
    {
    }

    /// <summary>
    /// Walks every registered marker type and reads its display name and priority; a failure on one
    /// type is swallowed and the loop moves on.
    /// </summary>
    public void DisplayRegisteredMarkers()
    {
      int markerTypes;
      myTextManager.GetMarkerTypeCount (out markerTypes);
      for (int i = 0; i < markerTypes; i++)
      {
        try
        {
          IVsTextMarkerType markerType;
          myTextManager.GetMarkerTypeInterface (i, out markerType);
          if (markerType != null)
          {
            string markerDisplayName;
            markerType.GetDisplayName (out markerDisplayName);
            int priority;
            markerType.GetPriorityIndex (out priority);
          }
        }
        catch
        {
        }

      }
    }

    /// <summary>
    /// Returns null when the registered editor manager component is not this class.
    /// </summary>
    public static VSEditorManager GetInstance()
    {
      return Shell.Shell.Instance.GetComponent (typeof (IEditorManager)) as VSEditorManager;
    }

    /// <summary>
    /// Ticks only the editor that last gained focus; nothing happens while none has.
    /// </summary>
    private void myTimer_Tick(object sender, EventArgs e)
    {
      if (myActiveEditor != null)
        myActiveEditor.OnTimerTick();
    }

    /// <summary>
    /// Calls handlers in list order, newest first, and stops at the first one that marks the key
    /// handled. A handler that throws is logged and the next one still runs.
    /// </summary>
    void editor_KeyPressed (object sender, KeyPressedEventArgs e)
    {
      foreach (KeyPressedEventHandler handler in myKeyPressEventHandlers) 
      { 
        try 
        {
          handler (sender, e); 
          if ( e.Handled )
            break;
        }
        catch (Exception ex)
        {
          Logger.LogException (ex);
        }
      } 
    }

    #region IVsTextManagerEvents members
    /// <summary>
    /// Views whose buffer cannot be read are ignored. When this view is the only tracked one on its
    /// buffer, the document manager drops the buffer before the editor is closed.
    /// </summary>
    public void OnUnregisterView(IVsTextView pView)
    {
      VsTextBuffer textBuffer = GetTextBufferFromView (pView);
      if( textBuffer == null )
      {
        return;
      }
      VSEditor editor = GetEditorByTextView (pView);
      int nEditors = GetEditorsCount (textBuffer);
      if (nEditors == 1)
      {
        uint stateFlags;
        textBuffer.GetStateFlags (out stateFlags);
        VSDocumentManager.GetInstance().DisconnectFromTextBuffer (textBuffer);
      }

      if (editor != null)
      {
        DoCloseEditor (editor);
      }
    }

    public void OnRegisterMarkerType(int iMarkerType)
    {
    }

    /// <summary>
    /// Only views whose buffer reports a non-empty file name become editors.
    /// </summary>
    public void OnRegisterView(IVsTextView pView)
    {
      try
      {
        VsTextBuffer textBuffer = GetTextBufferFromView (pView);
        string fileName = VSDocument.GetFileNameFromTextBuffer (textBuffer);
        if (fileName != String.Empty)
          OnTextViewOpened (pView);
      }
      catch (Exception e)
      {
        Logger.LogException (e);
      }
    }

    /// <summary>
    /// The passed preference arrays are not used; all settings are read again from the text
    /// manager.
    /// </summary>
    public void OnUserPreferencesChanged(VIEWPREFERENCES[] pViewPrefs, FRAMEPREFERENCES[] pFramePrefs, LANGPREFERENCES[] pLangPrefs, FONTCOLORPREFERENCES[] pColorPrefs)
    {
      this.myCurrentEditorSettings = GetEditorSettingsFromVS();
    }

    /// <summary>
    /// The second argument to ConnectToTextBuffer is true only when the buffer has no editor yet,
    /// i.e. this view is the first one on it. The editor is fully registered before EditorOpened is
    /// raised.
    /// </summary>
    void OnTextViewOpened (IVsTextView textView)
    {
      VsTextBuffer textBuffer = GetTextBufferFromView (textView);
      if (textBuffer == null)
        return;

      int nEditors = GetEditorsCount (textBuffer);

      DocumentProxy documentProxy = VSDocumentManager.GetInstance().ConnectToTextBuffer (textBuffer, nEditors == 0);
      if (documentProxy == null)
        return;
      VSEditor editor = CreateEditorForTextView (textView, documentProxy);

      EnvDTE.Document doc = VSDocumentManager.GetInstance().GetDocumentByTextView (textView);

      if (editor != null)
      {
        try
        {
          if (EditorOpened != null)
            EditorOpened (editor);
        }
        catch (Exception e)
        {
          Logger.LogException (e);
        }
      }
    }
    #endregion IVsTextManagerEvents members

    /// <summary>
    /// The active editor is set before the event, so handlers see it through GetActiveEditor.
    /// </summary>
    public void OnEditorGotFocus(VSEditor editor)
    {
      try
      {
        myActiveEditor = editor;
        if (EditorActivated != null)
          EditorActivated (editor);
      }
      catch (Exception e)
      {
        Logger.LogException (e);
      }
    }

    /// <summary>
    /// Focus loss does not clear the active editor, so the timer keeps ticking it.
    /// </summary>
    public void OnEditorLostFocus (VSEditor editor)
    {
      try
      {
        if (EditorLostFocus != null)
          EditorLostFocus (editor);
      }
      catch (Exception e)
      {
        Logger.LogException (e);
      }
    }

    #region IVsRunningDocTableEvents3 members

    /// <summary>
    /// After a save the matching document rechecks its text; cookies with no known document are
    /// ignored.
    /// </summary>
    public int OnAfterSave(uint docCookie)
    {
      VSDocument document = VSDocumentManager.GetInstance().GetVSDocument (docCookie);
      if (document != null)
      {
        document.CheckForTextChange();
      }
      
      return VSConstants.S_OK;
    }

    /// <summary>
    /// The running document table callbacks that need no action only return S_OK, as the interface
    /// requires.
    /// </summary>
    public int OnAfterFirstDocumentLock(uint docCookie, uint dwRDTLockType, uint dwReadLocksRemaining, uint dwEditLocksRemaining)
    {
      return VSConstants.S_OK;
    }

    public int OnBeforeSave(uint docCookie)
    {
      return VSConstants.S_OK;
    }

    public int OnAfterAttributeChange(uint docCookie, uint grfAttribs)
    {
      return VSConstants.S_OK;
    }

    public int OnBeforeLastDocumentUnlock(uint docCookie, uint dwRDTLockType, uint dwReadLocksRemaining, uint dwEditLocksRemaining)
    {
      return VSConstants.S_OK;
    }

    /// <summary>
    /// Only the first show of a frame matters. A view already tracked, for example through
    /// OnRegisterView, is skipped so one view never gets two editors.
    /// </summary>
    public int OnBeforeDocumentWindowShow(uint docCookie, int fFirstShow, IVsWindowFrame pFrame)
    {
      if (fFirstShow == 1)
      {
        IVsTextView textView = GetTextViewFromWindowFrame (pFrame);
        if (textView != null)
        {
          if (myTextViewToEditorMap.ContainsKey(textView))
          {
            return VSConstants.S_OK;
          }
          OnTextViewOpened (textView);
        }
      }
      return VSConstants.S_OK;
    }

    public int OnAfterDocumentWindowHide(uint docCookie, IVsWindowFrame pFrame)
    {
      return VSConstants.S_OK;
    }

    /// <summary>
    /// A change of document moniker is reported as a rename, with the before and after
    /// notifications raised back to back. C# string inequality compares contents.
    /// </summary>
    public int OnAfterAttributeChangeEx(uint docCookie, uint grfAttribs, IVsHierarchy pHierOld, uint itemidOld, string pszMkDocumentOld, IVsHierarchy pHierNew, uint itemidNew, string pszMkDocumentNew)
    {
      if (pszMkDocumentNew != pszMkDocumentOld)
      {
        VSProjectManager.GetInstance().OnBeforeRenameFile (pszMkDocumentOld, pszMkDocumentNew);
        VSProjectManager.GetInstance().OnAfterRenameFile (pszMkDocumentOld, pszMkDocumentNew);
      }
      return VSConstants.S_OK;
    }

    #endregion IVsRunningDocTableEvents3 members



    /// <summary>
    /// Returns null when the buffer is not a VsTextBuffer or the call throws.
    /// </summary>
    private static VsTextBuffer GetTextBufferFromView (IVsTextView textView)
    {
      try
      {
        IVsTextLines textLines;
        textView.GetBuffer (out textLines);
        return textLines as VsTextBuffer;
      }
      catch
      {
        return null;
      }
    }

    /// <summary>
    /// QueryViewInterface hands back a raw interface pointer holding a reference. The runtime
    /// wrapper made from it takes its own reference, so the raw one is released in finally on every
    /// path. Returns null when the frame has no code window.
    /// </summary>
    private IVsCodeWindow GetVsCodeWindow (IVsWindowFrame pFrame)
    {
      IntPtr pvar = IntPtr.Zero;
      IVsCodeWindow codeWindow = null;
      try
      {
        Guid iid = typeof(IVsCodeWindow).GUID;
        pFrame.QueryViewInterface(ref iid, out pvar);
        if (pvar == IntPtr.Zero)
        {
          return null;
        }
        codeWindow = (IVsCodeWindow) Marshal.GetObjectForIUnknown(pvar);
      }
      finally
      {
        if (pvar != IntPtr.Zero)
        {
          Marshal.Release(pvar);
        }
      }
      return codeWindow;
    }
        
    
    /// <summary>
    /// Returns null when the frame has no code window or its primary view cannot be read.
    /// </summary>
    private IVsTextView GetTextViewFromWindowFrame (IVsWindowFrame pFrame)
    {
      IVsCodeWindow vsCodeWindow = GetVsCodeWindow (pFrame);
      if (vsCodeWindow != null)
      {
        IVsTextView textView = null;
        try
        {
          vsCodeWindow.GetPrimaryView (out textView);
        }
        catch {}
        return textView;
      }
      return null;
    }

    internal EditorActionHandler GetHandler(EditorActions action)
    {
      // The action enum is converted to short and then to int to index the handler table, which is
      // sized by EditorActions.Count. An action nobody handles is the IDE's own, as a typed char is.
      EditorActionHandler handler = myActionHandlers [(int) (short) action];
      return handler != null ? handler : new EditorActionHandler (ExecuteEditorAction);
    }

    /// <summary>
    /// Storing null restores the default behaviour in GetHandler. The action's value must be below
    /// EditorActions.Count, or the array index throws.
    /// </summary>
    internal void SetHandler (EditorActions action, EditorActionHandler handler)
    {
      myActionHandlers [(int) (short) action] = handler;
    }

    /// <summary>
    /// Runs the IDE's own handling of the current action, then refreshes the editor's state. The
    /// cast throws for an editor that is not a VSEditor.
    /// </summary>
    internal static void ExecuteEditorAction (IEditor editor)
    {
      VSEditor vsEditor = (VSEditor) editor;
      vsEditor.ExecuteEditorAction();
      vsEditor.RefreshState();
      
    }

    /// <summary>
    /// The typed character is not used; the default handler just lets the IDE process it.
    /// </summary>
    internal static void OnCharTyped(IEditor editor, char charTyped)
    {
      ExecuteEditorAction (editor);
    }

    /// <summary>
    /// Only EDIT_PANE_KEY is stored; handlers for any other key are dropped.
    /// </summary>
    public void SetCustomWindowHandler( Key editorWindow, ICustomEditorWindowHandler painter)
    {
      if (editorWindow == EDIT_PANE_KEY)
        myCustomEditPanePainter = painter;
      
    }

    public ICustomEditorWindowHandler GetCustomWindowHandler(Key editorWindow)
    {
      if (editorWindow == EDIT_PANE_KEY)
        return myCustomEditPanePainter;
      return null;
    }

    /// <summary>
    /// Goes through whatever painter SetCustomWindowHandler stored last, which Init sets to the
    /// manager's own window handler.
    /// </summary>
    public void InvalidateEditorWindow(IEditor editor)
    {
      myCustomEditPanePainter.Invalidate (editor);
    }

    /// <summary>
    /// These three members forward to the provider that maps highlight types to the host's marker
    /// type ids and back.
    /// </summary>
    internal int GetVSTextMarkerType (HighlightInfoType type)
    {
      return myTextMarkerTypeProvider.GetVSTextMarkerType (type);
    }

    internal HighlightInfoType GetHighlightInfo (int vsTextMarkerType)
    {
      return myTextMarkerTypeProvider.GetHighlightInfoType (vsTextMarkerType);
    }

    internal bool IsOurMarkerType (int markerType)
    {
      return myTextMarkerTypeProvider.IsOurMarkerType (markerType);
    }

    /// <summary>
    /// Unlike InvalidateEditorWindow, this always uses the manager's own window handler, not the
    /// custom painter.
    /// </summary>
    internal void InvalidateAllEditorWindows()
    {
      foreach (IEditor editor in GetAllEditors())
      {
        myEditorWindowHandler.Invalidate (editor);
      }
    }

    internal VSEditorWindowHandler EditorWindowHandler
    {
      get
      {
        return myEditorWindowHandler;
      }
    }

    /// <summary>
    /// Reads the Highlighters child element; the provider gets its text manager here, without
    /// relying on Init, and no extra data is passed.
    /// </summary>
    public void ConfigureFromXml (System.Xml.XmlElement element)
    {
      System.Xml.XmlElement highlighters = element.SelectSingleNode (HIGHLIGHTERS) as System.Xml.XmlElement;
      // The marker types get their ids from the host's text manager.
      myTextMarkerTypeProvider.TextManager = (IVsTextManager) Shell.VS.VSConnectivity.GetServiceProvider().GetService (typeof (SVsTextManager));
      if (highlighters != null)
        myTextMarkerTypeProvider.ConfigureFromXml (highlighters, null);
    }

    /// <summary>
    /// Same as ConfigureFromXml, but passes the caller's extra data and does not set the provider's
    /// text manager.
    /// </summary>
    public void RegisterFromXml(System.Xml.XmlElement element, IDictionary extraData)
    {
      System.Xml.XmlElement highlighters = element.SelectSingleNode (HIGHLIGHTERS) as System.Xml.XmlElement;
      if (highlighters != null)
        myTextMarkerTypeProvider.ConfigureFromXml (highlighters, extraData);
    }

    /// <summary>
    /// Project items are compared by reference; each editor showing the item is told its properties
    /// changed.
    /// </summary>
    void OnProjectItemPropertiesChanged(IProjectItem projectItem)
    {
      foreach (VSEditor editor in myEditors)
      {
        if (editor.Document.ProjectItem == projectItem)
          editor.OnChangeProjectItemProperties();
      }
    }

    void projectManager_ItemMoved(IProjectItem prjItemBeingMoved, IProjectItem oldParent)
    {
      OnProjectItemPropertiesChanged (prjItemBeingMoved);
    }

    void projectManager_ItemRenamed(IProjectItem prjItem, string oldName)
    {
      OnProjectItemPropertiesChanged (prjItem);

    }

    /// <summary>
    /// Save As suspends the project manager's handling of add and remove events until AfterExecute
    /// turns it back on.
    /// </summary>
    void mySaveAsCommandEvents_BeforeExecute(string Guid, int ID, object CustomIn,
      object CustomOut, ref bool CancelDefault)
    {
      VSProjectManager.GetInstance().CanHandleAddRemoveEvents = false;
    }

    void mySaveAsCommandEvents_AfterExecute(string Guid, int ID, object CustomIn, object CustomOut)
    {
      VSProjectManager.GetInstance().CanHandleAddRemoveEvents = true;
    }

    #region Members
    /// <summary>
    /// All tracked editors; kept in step with the two maps below.
    /// </summary>
    HashSet myEditors = new HashSet();
    Hashtable myTextViewToEditorMap = new Hashtable(); 
    /// <summary>
    /// Maps each buffer to an ArrayList of its editors; an entry is removed as soon as its list is
    /// empty.
    /// </summary>
    Hashtable myTextBufferToEditorsMap = new Hashtable();
    /// <summary>
    /// The editor that last gained focus; cleared only when that editor closes.
    /// </summary>
    VSEditor myActiveEditor;
    IVsTextManager myTextManager;
    Timer myTimer = new Timer();
    /// <summary>
    /// Key-press handlers in call order, newest first.
    /// </summary>
    ArrayList myKeyPressEventHandlers = new ArrayList();
    EditorSettings myCurrentEditorSettings;
    Microsoft.VisualStudio.VSIP.NativeMethods.ConnectionPointCookie myTextManagerEventsCookie;
    IVsUIShellOpenDocument myVsOpenDocument;
    static VSEditor[] ourEmptyEditors = new VSEditor [0];
    IVsRunningDocumentTable myRDT;
    uint myRDTEventsCookie;
    /// <summary>
    /// Default character handler, which passes the typed character on to the IDE.
    /// </summary>
    CharTypedHandler myCharTypedHandler = new CharTypedHandler (OnCharTyped);
    VSEditorWindowHandler myEditorWindowHandler;
    ICustomEditorWindowHandler myCustomEditPanePainter = null;
    VSTextMarkerTypeProvider myTextMarkerTypeProvider = new VSTextMarkerTypeProvider();
    EnvDTE.CommandEvents mySaveAsCommandEvents;
    uint mySavedAutoListMembers;
    uint mySavedAutoListParams;
    static string HIGHLIGHTERS = "Highlighters";
    const string SAVE_AS_COMMAND = "File.SaveSelectedItemsAs";

    /// <summary>
    /// One handler slot per editor action, indexed by the action's value; empty slots fall back to
    /// the IDE's own handling.
    /// </summary>
    EditorActionHandler[] myActionHandlers = new EditorActionHandler[ (int) EditorActions.Count];


    IVsTextView[] ourEmptyTextViews = new IVsTextView [0];
    #endregion
    
    #region Constants and constant methods
    static readonly Guid ourTextEditorFontsAndColorsCategoryGuid = new Guid(@"{A27B4E24-A735-4D1D-B8E7-9716E1E3D8E0}"); // FontAndColorsCategory::TextEditor from VSPackage.resx
    static readonly Guid ourCSharpLanguageServiceGuid = new Guid(GuidList.guidCSharpLanguageServiceString);
    /// <summary>
    /// Key naming the edit pane, the only window kind that accepts a custom handler.
    /// </summary>
    public static readonly Key EDIT_PANE_KEY = new Key ("SettingsSection/Editor/EditPanePainter");
    #endregion
  }
}
