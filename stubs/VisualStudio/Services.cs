// Stand-in for the services Visual Studio offers its add-ins through its service provider (the
// IVs* interfaces of the Shell/TextManager interop packages): the UI shell with its tool windows,
// the text manager with its preferences and events, the running document table, the solution, the
// task list and the project-document tracker. Managed classes; the host keeps what it is handed
// (sinks, providers, preferences) under cookies as the real host does. This host has no editor of
// its own, so it opens no text views and raises no view events.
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
  /// The text manager: the user's preferences per language and the editor's fonts, and the sinks
  /// of its events (IVsTextManagerEvents) through its connection point.
  /// </summary>
  public partial class TextManager : IVsTextManager, ComTypes.IConnectionPointContainer
  {
    private readonly Hashtable myLanguagePreferences = new Hashtable();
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
  /// The running document table: the documents open in the host and the sinks of its events.
  /// This host opens no document editors, so the table holds none.
  /// </summary>
  public partial class RunningDocumentTable : IVsRunningDocumentTable
  {
    private readonly Sinks mySinks = new Sinks();

    public int AdviseRunningDocTableEvents(IVsRunningDocTableEvents pSink, out uint pdwCookie)
    {
      pdwCookie = mySinks.Advise(pSink);
      return 0;
    }

    public int UnadviseRunningDocTableEvents(uint dwCookie)
    {
      return mySinks.Unadvise(dwCookie);
    }
  }

  /// <summary>
  /// The solution service: the sinks of solution events.
  /// </summary>
  public partial class VsSolution : IVsSolution
  {
    private readonly Sinks mySinks = new Sinks();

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

  internal sealed class NativeMethods
  {
    public const int E_NOINTERFACE = unchecked((int) 0x80004002);
  }
}
