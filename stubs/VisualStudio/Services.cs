// Stand-in for the services Visual Studio offers its add-ins through its service provider (the
// IVs* interfaces of the Shell/TextManager interop packages): the UI shell with its tool windows,
// the text manager with its preferences and events, the running document table, the solution, the
// task list and the project-document tracker. Managed classes; the host keeps what it is handed
// (sinks, providers, preferences) under cookies as the real host does. The editor's own objects
// (buffers, views) are in Editor.cs, the open documents in Documents.cs.
using System;
using System.Collections;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.TextManager.Interop;
using ComTypes = System.Runtime.InteropServices.ComTypes;

namespace VisualStudio
{
  /// <summary>
  /// Sinks advised to one event source, each under the cookie handed back for it.
  /// </summary>
  public class Sinks
  {
    private const int E_INVALIDARG = unchecked((int) 0x80070057);
    private readonly Hashtable mySinks = new Hashtable();
    private uint myLastCookie;

    public uint Advise(object sink)
    {
      mySinks[++myLastCookie] = sink;
      return myLastCookie;
    }

    public int Unadvise(uint cookie)
    {
      if (!mySinks.ContainsKey(cookie))
        return E_INVALIDARG;
      mySinks.Remove(cookie);
      return 0;
    }

    public object this[uint cookie]
    {
      get { return mySinks[cookie]; }
    }

    public ICollection All
    {
      get { return new ArrayList(mySinks.Values); }
    }
  }

  /// <summary>
  /// A connection point of an event interface on a source object (OLE's way of advising sinks).
  /// </summary>
  public partial class ConnectionPoint : ComTypes.IConnectionPoint
  {
    private const int CONNECT_E_NOCONNECTION = unchecked((int) 0x80040200);
    private readonly Guid myInterface;
    private readonly ComTypes.IConnectionPointContainer myContainer;
    private readonly Sinks mySinks = new Sinks();

    public ConnectionPoint(Type eventInterface, ComTypes.IConnectionPointContainer container)
    {
      myInterface = eventInterface.GUID;
      myContainer = container;
    }

    public Guid Interface
    {
      get { return myInterface; }
    }

    public Sinks Sinks
    {
      get { return mySinks; }
    }

    public void Advise(object pUnkSink, out int pdwCookie)
    {
      pdwCookie = (int) mySinks.Advise(pUnkSink);
    }

    public void Unadvise(int dwCookie)
    {
      if (mySinks.Unadvise((uint) dwCookie) != 0)
        throw new COMException("No such connection", CONNECT_E_NOCONNECTION);
    }

    public void GetConnectionInterface(out Guid pIID)
    {
      pIID = myInterface;
    }

    public void GetConnectionPointContainer(out ComTypes.IConnectionPointContainer ppCPC)
    {
      ppCPC = myContainer;
    }
  }

  /// <summary>
  /// The UI shell: makes tool windows. A tool window is a form of the host owned by its main
  /// window, holding the pane the add-in hands over.
  /// </summary>
  public partial class UIShell : IVsUIShell
  {
    private readonly Dte myDte;

    public UIShell(Dte dte)
    {
      myDte = dte;
    }

    public int CreateToolWindow(uint grfCTW, uint dwToolWindowId, object punkTool, ref Guid rclsidTool, ref Guid rguidPersistenceSlot, ref Guid rguidAutoActivate, Microsoft.VisualStudio.OLE.Interop.IServiceProvider psp, string pszCaption, int[] pfDefaultPosition, out IVsWindowFrame ppWindowFrame)
    {
      ppWindowFrame = null;
      IVsWindowPane pane = punkTool as IVsWindowPane;
      if (pane == null)
        return NativeMethods.E_NOINTERFACE;
      ToolWindowFrame frame = new ToolWindowFrame(pszCaption, myDte.MainWindowForm);
      Microsoft.VisualStudio.OLE.Interop.SIZE[] size = new Microsoft.VisualStudio.OLE.Interop.SIZE[1];
      if (pane.GetDefaultSize(size) == 0 && size[0].cx > 0 && size[0].cy > 0)
        frame.ClientSize = new Size(size[0].cx, size[0].cy);
      pane.SetSite(psp);
      IntPtr paneWindow;
      int result = pane.CreatePaneWindow(frame.Handle, 0, 0, frame.ClientSize.Width, frame.ClientSize.Height, out paneWindow);
      if (result != 0)
      {
        frame.Dispose();
        return result;
      }
      if (pfDefaultPosition != null && pfDefaultPosition.Length > 0)
        pfDefaultPosition[0] = 1;
      ppWindowFrame = frame;
      Console.WriteLine("host: tool window '{0}' created", pszCaption);
      return 0;
    }

    public int SetWaitCursor()
    {
      Cursor.Current = Cursors.WaitCursor;
      return 0;
    }
  }

  /// <summary>
  /// The frame of a tool window: shown, shown without taking focus, or hidden.
  /// </summary>
  public partial class ToolWindowFrame : Form, IVsWindowFrame
  {
    private bool myShowingWithoutActivation;

    public ToolWindowFrame(string caption, Form owner)
    {
      Text = caption;
      Owner = owner;
      ShowInTaskbar = false;
      FormBorderStyle = FormBorderStyle.SizableToolWindow;
    }

    protected override bool ShowWithoutActivation
    {
      get { return myShowingWithoutActivation; }
    }

    public new int Show()
    {
      base.Show();
      Activate();
      return 0;
    }

    public int ShowNoActivate()
    {
      myShowingWithoutActivation = true;
      base.Show();
      myShowingWithoutActivation = false;
      return 0;
    }

    public new int Hide()
    {
      base.Hide();
      return 0;
    }
  }

  /// <summary>
  /// The text manager: the user's preferences per language and the editor's fonts, the views of
  /// the open documents (the last focused is the active one), the marker types registered by
  /// GUID, and the sinks of its events (IVsTextManagerEvents) through its connection point.
  /// </summary>
  public partial class TextManager : IVsTextManager, ComTypes.IConnectionPointContainer
  {
    private const int FIRST_REGISTERED_MARKER_TYPE = 100;
    private readonly Hashtable myLanguagePreferences = new Hashtable();
    private readonly ArrayList myViews = new ArrayList();
    private readonly ArrayList myMarkerTypes = new ArrayList();
    private TextView myActiveView;
    private readonly ConnectionPoint myEvents;
    private readonly Font myFont = new Font(FontFamily.GenericMonospace, 10);
    private readonly Font myBoldFont;

    public TextManager()
    {
      myEvents = new ConnectionPoint(typeof (IVsTextManagerEvents), this);
      myBoldFont = new Font(myFont, FontStyle.Bold);
    }

    public void FindConnectionPoint(ref Guid riid, out ComTypes.IConnectionPoint ppCP)
    {
      ppCP = riid == myEvents.Interface ? myEvents : null;
    }

    /// <summary>
    /// Fills the preferences of the language each entry names (the host's defaults until set),
    /// and the editor's font handles.
    /// </summary>
    public int GetUserPreferences(VIEWPREFERENCES[] pViewPrefs, FRAMEPREFERENCES[] pFramePrefs, LANGPREFERENCES[] pLangPrefs, FONTCOLORPREFERENCES[] pColorPrefs)
    {
      if (pLangPrefs != null)
        for (int i = 0; i < pLangPrefs.Length; i++)
          pLangPrefs[i] = GetLanguagePreferences(pLangPrefs[i].guidLang);
      if (pColorPrefs != null)
        for (int i = 0; i < pColorPrefs.Length; i++)
        {
          pColorPrefs[i].hRegularViewFont = myFont.ToHfont();
          pColorPrefs[i].hBoldViewFont = myBoldFont.ToHfont();
        }
      return 0;
    }

    /// <summary>
    /// Keeps the preferences of each language given and tells the advised sinks.
    /// </summary>
    public int SetUserPreferences(VIEWPREFERENCES[] pViewPrefs, FRAMEPREFERENCES[] pFramePrefs, LANGPREFERENCES[] pLangPrefs, FONTCOLORPREFERENCES[] pColorPrefs)
    {
      if (pLangPrefs != null)
        foreach (LANGPREFERENCES preferences in pLangPrefs)
          myLanguagePreferences[preferences.guidLang] = preferences;
      foreach (IVsTextManagerEvents sink in myEvents.Sinks.All)
        sink.OnUserPreferencesChanged(pViewPrefs, pFramePrefs, pLangPrefs, pColorPrefs);
      return 0;
    }

    public int RegisterView(IVsTextView pView, IVsTextBuffer pBuffer)
    {
      TextView view = (TextView) pView;
      myViews.Add(view);
      view.GotFocus += new EventHandler(OnViewGotFocus);
      foreach (IVsTextManagerEvents sink in myEvents.Sinks.All)
        sink.OnRegisterView(pView);
      return 0;
    }

    public int UnregisterView(IVsTextView pView)
    {
      foreach (IVsTextManagerEvents sink in myEvents.Sinks.All)
        sink.OnUnregisterView(pView);
      myViews.Remove(pView);
      ((TextView) pView).GotFocus -= new EventHandler(OnViewGotFocus);
      if (myActiveView == pView)
        myActiveView = null;
      return 0;
    }

    private void OnViewGotFocus(object sender, EventArgs e)
    {
      myActiveView = (TextView) sender;
    }

    /// <summary>
    /// The last focused view (of the buffer, if one is given; with fMustHaveFocus, only if it
    /// still has the focus).
    /// </summary>
    public int GetActiveView(int fMustHaveFocus, IVsTextBuffer pBuffer, out IVsTextView ppView)
    {
      ppView = null;
      if (myActiveView != null && (pBuffer == null || myActiveView.Buffer == pBuffer) && (fMustHaveFocus == 0 || myActiveView.Focused))
        ppView = myActiveView;
      else if (fMustHaveFocus == 0)
        foreach (TextView view in myViews)
          if (pBuffer == null || view.Buffer == pBuffer)
            ppView = view;
      return ppView == null ? unchecked((int) 0x80004005) : 0;
    }

    public int EnumViews(IVsTextBuffer pBuffer, out IVsEnumTextViews ppEnum)
    {
      ArrayList views = new ArrayList();
      foreach (TextView view in myViews)
        if (pBuffer == null || view.Buffer == pBuffer)
          views.Add(view);
      ppEnum = new TextViewEnum(views);
      return 0;
    }

    /// <summary>
    /// The id of a marker type by its GUID, given on its first registration.
    /// </summary>
    public int GetRegisteredMarkerTypeID(ref Guid pguidMarker, out int piMarkerTypeID)
    {
      if (!myMarkerTypes.Contains(pguidMarker))
        myMarkerTypes.Add(pguidMarker);
      piMarkerTypeID = FIRST_REGISTERED_MARKER_TYPE + myMarkerTypes.IndexOf(pguidMarker);
      return 0;
    }

    public int GetMarkerTypeCount(out int piMarkerTypeCount)
    {
      piMarkerTypeCount = FIRST_REGISTERED_MARKER_TYPE + myMarkerTypes.Count;
      return 0;
    }

    private LANGPREFERENCES GetLanguagePreferences(Guid language)
    {
      if (myLanguagePreferences.ContainsKey(language))
        return (LANGPREFERENCES) myLanguagePreferences[language];
      LANGPREFERENCES preferences = new LANGPREFERENCES();
      preferences.guidLang = language;
      preferences.uTabSize = 4;
      preferences.uIndentSize = 4;
      preferences.fInsertTabs = 0;
      preferences.fAutoListMembers = 1;
      preferences.fAutoListParams = 1;
      return preferences;
    }
  }

  /// <summary>
  /// The solution service: the hierarchies of the solution's projects, and the sinks of solution
  /// events, told when the host's solution opens and closes.
  /// </summary>
  public partial class VsSolution : IVsSolution
  {
    private readonly Dte myDte;
    private readonly Sinks mySinks = new Sinks();

    public VsSolution(Dte dte)
    {
      myDte = dte;
    }

    public int GetProjectEnum(uint grfEnumFlags, ref Guid rguidEnumOnlyThisType, out IEnumHierarchies ppenum)
    {
      ArrayList hierarchies = new ArrayList();
      foreach (Project project in myDte.Solution.Projects)
        hierarchies.Add(project.Hierarchy);
      ppenum = new HierarchyEnum(hierarchies);
      return 0;
    }

    internal void RaiseAfterOpen()
    {
      foreach (IVsSolutionEvents sink in mySinks.All)
      {
        foreach (Project project in myDte.Solution.Projects)
          sink.OnAfterOpenProject(project.Hierarchy, 0);
        sink.OnAfterOpenSolution(null, 0);
      }
    }

    internal void RaiseBeforeClose()
    {
      foreach (IVsSolutionEvents sink in mySinks.All)
      {
        sink.OnBeforeCloseSolution(null);
        foreach (Project project in myDte.Solution.Projects)
          sink.OnBeforeCloseProject(project.Hierarchy, 0);
      }
    }

    internal void RaiseAfterClose()
    {
      foreach (IVsSolutionEvents sink in mySinks.All)
        sink.OnAfterCloseSolution(null);
    }

    public int AdviseSolutionEvents(IVsSolutionEvents pSink, out uint pdwCookie)
    {
      pdwCookie = mySinks.Advise(pSink);
      return 0;
    }

    public int UnadviseSolutionEvents(uint dwCookie)
    {
      return mySinks.Unadvise(dwCookie);
    }
  }

  /// <summary>
  /// The project-document tracker: the sinks told of files added, removed and renamed in projects.
  /// </summary>
  public partial class TrackProjectDocuments : IVsTrackProjectDocuments2
  {
    private readonly Sinks mySinks = new Sinks();

    public int AdviseTrackProjectDocumentsEvents(IVsTrackProjectDocumentsEvents2 pEventSink, out uint pdwCookie)
    {
      pdwCookie = mySinks.Advise(pEventSink);
      return 0;
    }

    public int UnadviseTrackProjectDocumentsEvents(uint dwCookie)
    {
      return mySinks.Unadvise(dwCookie);
    }
  }

  /// <summary>
  /// The host's check before files are edited: editing is allowed where every file on disk may
  /// be written (none is read-only); nothing is checked out or reloaded.
  /// </summary>
  public partial class QueryEditQuerySave : IVsQueryEditQuerySave2
  {
    public int QueryEditFiles(uint rgfQueryEdit, int cFiles, string[] rgpszMkDocuments, uint[] rgrgf, VSQEQS_FILE_ATTRIBUTE_DATA[] rgFileInfo, out uint pfEditVerdict, out uint prgfMoreInfo)
    {
      pfEditVerdict = (uint) tagVSQueryEditResult.QER_EditOK;
      prgfMoreInfo = 0;
      for (int i = 0; i < cFiles; i++)
        if (System.IO.File.Exists(rgpszMkDocuments[i]) && (System.IO.File.GetAttributes(rgpszMkDocuments[i]) & System.IO.FileAttributes.ReadOnly) != 0)
        {
          pfEditVerdict = (uint) tagVSQueryEditResult.QER_NoEdit_UserCanceled;
          prgfMoreInfo = (uint) tagVSQueryEditResultFlags.QER_ReadOnlyNotUnderScc;
        }
      return 0;
    }
  }

  /// <summary>
  /// The task list: the registered task providers and the tasks it read from each at its last
  /// refresh.
  /// </summary>
  public partial class TaskList : IVsTaskList
  {
    private readonly Sinks myProviders = new Sinks();
    private readonly Hashtable myTasks = new Hashtable();

    public int RegisterTaskProvider(IVsTaskProvider pProvider, out uint pdwProviderCookie)
    {
      pdwProviderCookie = myProviders.Advise(pProvider);
      myTasks[pdwProviderCookie] = new ArrayList();
      return 0;
    }

    public int UnregisterTaskProvider(uint dwProviderCookie)
    {
      myTasks.Remove(dwProviderCookie);
      return myProviders.Unadvise(dwProviderCookie);
    }

    /// <summary>
    /// Reads the provider's tasks anew.
    /// </summary>
    public int RefreshTasks(uint dwProviderCookie)
    {
      IVsTaskProvider provider = (IVsTaskProvider) myProviders[dwProviderCookie];
      if (provider == null)
        return unchecked((int) 0x80070057);
      ArrayList tasks = new ArrayList();
      IVsEnumTaskItems items;
      provider.EnumTaskItems(out items);
      IVsTaskItem[] item = new IVsTaskItem[1];
      uint[] fetched = new uint[1];
      while (items.Next(1, item, fetched) == 0 && fetched[0] == 1)
        tasks.Add(item[0]);
      myTasks[dwProviderCookie] = tasks;
      return 0;
    }
  }

  public partial class TextViewEnum : IVsEnumTextViews
  {
    private readonly ArrayList myViews;
    private int myNext;

    public TextViewEnum(ArrayList views)
    {
      myViews = views;
    }

    public int Next(uint celt, IVsTextView[] rgelt, ref uint pceltFetched)
    {
      pceltFetched = 0;
      while (pceltFetched < celt && myNext < myViews.Count)
        rgelt[pceltFetched++] = (IVsTextView) myViews[myNext++];
      return pceltFetched == celt ? 0 : 1;
    }

    public int GetCount(ref uint pCount)
    {
      pCount = (uint) myViews.Count;
      return 0;
    }

    public int Reset()
    {
      myNext = 0;
      return 0;
    }
  }

  internal sealed class NativeMethods
  {
    public const int E_NOINTERFACE = unchecked((int) 0x80004002);
  }
}
