// Stand-in for Visual Studio's open documents: the running document table (a document's buffer,
// its project and item, its window frame, under a cookie), the service that opens a file of the
// solution in the code editor (IVsUIShellOpenDocument), the document window frame that shows the
// editor's view in the main window, the automation object of a document (EnvDTE.Document) and the
// extensibility service that finds it by its cookie.
using System;
using System.Collections;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using EnvDTE;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.TextManager.Interop;

namespace VisualStudio
{
  /// <summary>
  /// The documents open in the host: each under its cookie, with its buffer (the document data),
  /// the hierarchy and item of the project holding its file, and its window frame. Opening a
  /// document reads its file into a buffer and makes a view of it, which the text manager
  /// registers; the frame is shown later.
  /// </summary>
  public partial class RunningDocumentTable : IVsRunningDocumentTable
  {
    private readonly Dte myDte;
    private readonly Sinks mySinks = new Sinks();
    private readonly Hashtable myDocuments = new Hashtable();
    private uint myLastCookie;

    public RunningDocumentTable(Dte dte)
    {
      myDte = dte;
    }

    public int AdviseRunningDocTableEvents(IVsRunningDocTableEvents pSink, out uint pdwCookie)
    {
      pdwCookie = mySinks.Advise(pSink);
      return 0;
    }

    public int UnadviseRunningDocTableEvents(uint dwCookie)
    {
      return mySinks.Unadvise(dwCookie);
    }

    public ICollection Documents
    {
      get { return new ArrayList(myDocuments.Values); }
    }

    public DocumentFrame Find(string path)
    {
      foreach (DocumentFrame document in myDocuments.Values)
        if (string.Compare(document.Path, Path.GetFullPath(Solution.ToLocalPath(path)), true) == 0)
          return document;
      return null;
    }

    internal DocumentFrame this[uint cookie]
    {
      get { return (DocumentFrame) myDocuments[cookie]; }
    }

    /// <summary>
    /// The frame of the open document of this file, or a new one over its text.
    /// </summary>
    public DocumentFrame Open(string path)
    {
      DocumentFrame document = Find(path);
      if (document != null)
        return document;
      path = Path.GetFullPath(Solution.ToLocalPath(path));
      TextBuffer buffer = new TextBuffer(path, File.ReadAllText(path));
      ProjectItem item = (ProjectItem) myDte.Solution.FindProjectItem(path);
      document = new DocumentFrame(myDte, ++myLastCookie, path, buffer, item);
      myDocuments[myLastCookie] = document;
      ((TextManager) myDte.GetService(typeof (SVsTextManager))).RegisterView(document.View, buffer);
      return document;
    }

    internal void Close(DocumentFrame document)
    {
      myDocuments.Remove(document.Cookie);
    }

    internal void RaiseBeforeDocumentWindowShow(DocumentFrame document, bool firstShow)
    {
      foreach (IVsRunningDocTableEvents sink in mySinks.All)
        sink.OnBeforeDocumentWindowShow(document.Cookie, firstShow ? 1 : 0, document);
    }

    internal void RaiseAfterSave(DocumentFrame document)
    {
      foreach (IVsRunningDocTableEvents sink in mySinks.All)
        sink.OnAfterSave(document.Cookie);
    }

    /// <summary>
    /// The document open under this name; a name that is not open answers S_FALSE.
    /// </summary>
    public int FindAndLockDocument(uint dwRDTLockType, string pszMkDocument, out IVsHierarchy ppHier, out uint pitemid, out IntPtr ppunkDocData, out uint pdwCookie)
    {
      DocumentFrame document = Find(pszMkDocument);
      ppHier = null;
      pitemid = 0;
      ppunkDocData = IntPtr.Zero;
      pdwCookie = 0;
      if (document == null)
        return 1;
      ppHier = document.Hierarchy;
      pitemid = document.ItemId;
      ppunkDocData = Marshal.GetIUnknownForObject(document.Buffer);
      pdwCookie = document.Cookie;
      return 0;
    }

    public int GetDocumentInfo(uint docCookie, out uint pgrfRDTFlags, out uint pdwReadLocks, out uint pdwEditLocks, out string pbstrMkDocument, out IVsHierarchy ppHier, out uint pitemid, out IntPtr ppunkDocData)
    {
      DocumentFrame document = this[docCookie];
      if (document == null)
        throw new ArgumentException("No document " + docCookie, "docCookie");
      pgrfRDTFlags = 0;
      pdwReadLocks = 0;
      pdwEditLocks = 1;
      pbstrMkDocument = document.Path;
      ppHier = document.Hierarchy;
      pitemid = document.ItemId;
      ppunkDocData = Marshal.GetIUnknownForObject(document.Buffer);
      return 0;
    }
  }

  /// <summary>
  /// The service that opens a file in its editor: the code editor over the file's text, in the
  /// project that holds it.
  /// </summary>
  public partial class OpenDocument : IVsUIShellOpenDocument
  {
    private readonly Dte myDte;

    public OpenDocument(Dte dte)
    {
      myDte = dte;
    }

    public int OpenDocumentViaProject(string pszMkDocument, ref Guid rguidLogicalView, out Microsoft.VisualStudio.OLE.Interop.IServiceProvider ppSP, out IVsUIHierarchy ppHier, out uint pitemid, out IVsWindowFrame ppWindowFrame)
    {
      DocumentFrame document = myDte.RunningDocuments.Open(pszMkDocument);
      ppSP = null;
      ppHier = document.Hierarchy;
      pitemid = document.ItemId;
      ppWindowFrame = document;
      return 0;
    }
  }

  /// <summary>
  /// An open document: its buffer, the view of it in a code window, and the frame that shows the
  /// view in the host's main window. The first show is told to the running document table's sinks.
  /// </summary>
  public partial class DocumentFrame : IVsWindowFrame
  {
    private readonly Dte myDte;
    private readonly uint myCookie;
    private readonly string myPath;
    private readonly TextBuffer myBuffer;
    private readonly TextView myView;
    private readonly CodeWindow myCodeWindow;
    private readonly ProjectItem myItem;
    private readonly Document myDocument;
    private readonly Window myWindow;
    private bool myShown;

    public DocumentFrame(Dte dte, uint cookie, string path, TextBuffer buffer, ProjectItem item)
    {
      myDte = dte;
      myCookie = cookie;
      myPath = path;
      myBuffer = buffer;
      myItem = item;
      myView = new TextView(buffer);
      myView.Frame = this;
      myView.Dock = DockStyle.Fill;
      myCodeWindow = new CodeWindow(myView);
      myDocument = new Document(this);
      myWindow = new Window(dte, System.IO.Path.GetFileName(path), "{8E7B96A8-E33D-11D0-A6D5-00C04FB67F6A}", this);
      dte.WindowList.Add(myWindow);
    }

    public uint Cookie { get { return myCookie; } }
    public string Path { get { return myPath; } }
    public TextBuffer Buffer { get { return myBuffer; } }
    public TextView View { get { return myView; } }
    public ProjectItem Item { get { return myItem; } }
    public Document Document { get { return myDocument; } }
    public Window Window { get { return myWindow; } }
    internal Dte Dte { get { return myDte; } }

    public Hierarchy Hierarchy
    {
      get { return myItem == null ? null : ((Project) myItem.ContainingProject).Hierarchy; }
    }

    public uint ItemId
    {
      get { return myItem == null ? 0 : Hierarchy.GetItemId(myItem); }
    }

    /// <summary>
    /// The view fills the main window, in front of the other documents' views, and takes the focus.
    /// </summary>
    public int Show()
    {
      bool first = !myShown;
      myShown = true;
      Form mainForm = myDte.MainWindowForm;
      if (mainForm != null && myView.Parent != mainForm)
        mainForm.Controls.Add(myView);
      myView.BringToFront();
      myView.Visible = true;
      myDte.RunningDocuments.RaiseBeforeDocumentWindowShow(this, first);
      myDte.SetActiveWindow(myWindow);
      if (mainForm != null)
        mainForm.Activate();
      myView.Focus();
      return 0;
    }

    public int ShowNoActivate()
    {
      return Show();
    }

    public int Hide()
    {
      myView.Visible = false;
      return 0;
    }

    public int IsVisible()
    {
      return myView.Visible && myView.Parent != null ? 0 : 1;
    }

    /// <summary>
    /// Saves a changed document only when asked to (nobody answers a prompt here), then closes its
    /// view and takes it out of the running documents.
    /// </summary>
    public int CloseFrame(uint grfSaveOptions)
    {
      if ((grfSaveOptions & (uint) __FRAMECLOSE.FRAMECLOSE_SaveIfDirty) == (uint) __FRAMECLOSE.FRAMECLOSE_SaveIfDirty && myBuffer.Dirty)
        myDocument.Save(null);
      ((TextManager) myDte.GetService(typeof (SVsTextManager))).UnregisterView(myView);
      myView.CloseView();
      if (myView.Parent != null)
        myView.Parent.Controls.Remove(myView);
      myView.Dispose();
      myDte.RunningDocuments.Close(this);
      myDte.WindowList.Remove(myWindow);
      if (myDte.ActiveWindow == myWindow)
        myDte.SetActiveWindow((Window) myDte.MainWindow);
      return 0;
    }

    /// <summary>
    /// The code window is the document's view.
    /// </summary>
    public int QueryViewInterface(ref Guid riid, out IntPtr ppv)
    {
      ppv = IntPtr.Zero;
      if (riid != typeof (IVsCodeWindow).GUID)
        return NativeMethods.E_NOINTERFACE;
      ppv = Marshal.GetComInterfaceForObject(myCodeWindow, typeof (IVsCodeWindow));
      return 0;
    }

    public int GetProperty(int propid, out object pvar)
    {
      switch (propid)
      {
        case (int) __VSFPROPID.VSFPROPID_DocCookie: pvar = myCookie; break;
        case (int) __VSFPROPID.VSFPROPID_DocData: pvar = myBuffer; break;
        case (int) __VSFPROPID.VSFPROPID_DocView: pvar = myCodeWindow; break;
        case (int) __VSFPROPID.VSFPROPID_pszMkDocument: pvar = myPath; break;
        default: pvar = null; return unchecked((int) 0x80004001);
      }
      return 0;
    }
  }

  /// <summary>
  /// The automation object of an open document.
  /// </summary>
  public partial class Document : EnvDTE.Document
  {
    private readonly DocumentFrame myFrame;
    private bool myReadOnly;

    public Document(DocumentFrame frame)
    {
      myFrame = frame;
    }

    public string FullName { get { return myFrame.Path; } }
    public string Name { get { return System.IO.Path.GetFileName(myFrame.Path); } }
    public string Path { get { return System.IO.Path.GetDirectoryName(myFrame.Path) + System.IO.Path.DirectorySeparatorChar; } }
    public EnvDTE.ProjectItem ProjectItem { get { return myFrame.Item; } }
    public EnvDTE.DTE DTE { get { return myFrame.Dte; } }
    public EnvDTE.Window ActiveWindow { get { return myFrame.Window; } }

    public bool Saved
    {
      get { return !myFrame.Buffer.Dirty; }
      set { myFrame.Buffer.Dirty = !value; }
    }

    public bool ReadOnly
    {
      get { return myReadOnly; }
      set { myReadOnly = value; }
    }

    public void Activate()
    {
      myFrame.Show();
    }

    public void Close(vsSaveChanges Save)
    {
      myFrame.CloseFrame(Save == vsSaveChanges.vsSaveChangesYes ? (uint) __FRAMECLOSE.FRAMECLOSE_SaveIfDirty : (uint) __FRAMECLOSE.FRAMECLOSE_NoSave);
    }

    /// <summary>
    /// Writes the text to the document's file (or to the name given) and tells the running
    /// document table's sinks.
    /// </summary>
    public vsSaveStatus Save(string FileName)
    {
      File.WriteAllText(FileName == null || FileName.Length == 0 ? myFrame.Path : FileName, myFrame.Buffer.Text);
      myFrame.Buffer.Dirty = false;
      myFrame.Dte.RunningDocuments.RaiseAfterSave(myFrame);
      return vsSaveStatus.vsSaveSucceeded;
    }
  }

  /// <summary>
  /// The host's extensibility service: the automation object of an open document by its cookie.
  /// </summary>
  public partial class ExtensibilityService : IVsExtensibility
  {
    private readonly Dte myDte;

    public ExtensibilityService(Dte dte)
    {
      myDte = dte;
    }

    public EnvDTE.Document GetDocumentFromDocCookie(int lDocCookie)
    {
      DocumentFrame document = myDte.RunningDocuments[(uint) lDocCookie];
      return document == null ? null : document.Document;
    }
  }
}
