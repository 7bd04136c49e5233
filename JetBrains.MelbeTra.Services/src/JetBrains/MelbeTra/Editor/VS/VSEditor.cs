/*
 * Wraps a Visual Studio text view so the rest of the program can read and drive its caret,
 * selection, scrolling, coordinates and focus. The constructor caches the caret offset, caret
 * visual position, visible area and selection. It also puts MyCommandTarget into the view's
 * command-filter chain and connects to the view's events. Commands pass through
 * MyCommandTarget.Exec, which raises KeyPressed or calls editor-manager handlers, then calls
 * RefreshState so the caches are compared with the view and CaretMoved or SelectionChanged fire.
 * For C# files, three NativeWindow subclasses narrow the text pane and move the vertical scroll
 * bar to make room for an error stripe drawn by the manager's EditPanePainter.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using JetBrains.UI.Interop;
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.TextManager.Interop;
using Microsoft.VisualStudio.VSIP;
using JetBrains.MelbeTra.Actions;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Shell.VS;
using JetBrains.MelbeTra.TextControl;
using JetBrains.MelbeTra.TextControl.Markup;
using JetBrains.MelbeTra.UI;
using JetBrains.MelbeTra.Util;
using POINT = Microsoft.VisualStudio.OLE.Interop.POINT;
using RECT = JetBrains.UI.Interop.RECT;
using WINDOWPOS = JetBrains.UI.Interop.WINDOWPOS;

namespace JetBrains.MelbeTra.Editor.VS
{
  /// <summary>
  /// Serves as its own caret, selection, scrolling and window model: CaretModel, SelectionModel,
  /// ScrollingModel and WindowModel each return this instance, so all of them share the caches and
  /// events below.
  /// </summary>
  internal class VSEditor : IEditor, IUserDataHolder, IWindow, IWin32Window, ICaretModel, ISelectionModel, IDataProvider, IScrollingModel, IVsTextViewEvents, IDisposable, IVsHiddenTextClient, ITextControl, ITextControlWindowModel
  {
    #region VSNET constants

    /// <summary>
    /// Child-window ids passed to GetDlgItem on the edit pane. A zero result means that bar is not
    /// shown, which VerticalScrollBarPresents, HorizontalScrollBarPresents and MyVsScrollBarWindow
    /// rely on.
    /// </summary>
    private const int VERTICAL_SCROLL_BAR_ID = 2;
    private const int HORIZONTAL_SCROLL_BAR_ID = 1;

    /// <summary>
    /// Editor command ids of the 2K command set. Exec's switch tests ECMD_TYPECHAR and
    /// SimulateCharTyped sends it, while GetKeyFromCmdId matches several of the same numbers as
    /// literals, for example 11 for up and 103 for cancel.
    /// </summary>
    private const int ECMD_TYPECHAR = 1;
    private const int ECMD_BACKSPACE = 2;
    private const int ECMD_RETURN = 3;
    private const int ECMD_TAB = 4;
    private const int ECMD_BACKTAB = 5;
    private const int ECMD_DELETE = 6;
    private const int ECMD_LEFT = 7;
    private const int ECMD_LEFT_EXT = 8;
    private const int ECMD_RIGHT = 9;
    private const int ECMD_RIGHT_EXT = 10;
    private const int ECMD_UP = 11;
    private const int ECMD_UP_EXT = 12;
    private const int ECMD_DOWN = 13;
    private const int ECMD_DOWN_EXT = 14;
    private const int ECMD_HOME = 15;
    private const int ECMD_HOME_EXT = 16;
    private const int ECMD_END = 17;
    private const int ECMD_END_EXT = 18;
    private const int ECMD_BOL = 19;
    private const int ECMD_BOL_EXT = 20;
    private const int ECMD_FIRSTCHAR = 21;
    private const int ECMD_FIRSTCHAR_EXT = 22;
    private const int ECMD_EOL = 23;
    private const int ECMD_EOL_EXT = 24;
    private const int ECMD_LASTCHAR = 25;
    private const int ECMD_LASTCHAR_EXT = 26;
    private const int ECMD_PAGEUP = 27;
    private const int ECMD_PAGEUP_EXT = 28;
    private const int ECMD_PAGEDN = 29;
    private const int ECMD_PAGEDN_EXT = 30;
    private const int ECMD_TOPLINE = 31;
    private const int ECMD_TOPLINE_EXT = 32;
    private const int ECMD_BOTTOMLINE = 33;
    private const int ECMD_BOTTOMLINE_EXT = 34;
    private const int ECMD_SCROLLUP = 35;
    private const int ECMD_SCROLLDN = 36;
    private const int ECMD_SCROLLPAGEUP = 37;
    private const int ECMD_SCROLLPAGEDN = 38;
    private const int ECMD_SCROLLLEFT = 39;
    private const int ECMD_SCROLLRIGHT = 40;
    private const int ECMD_SCROLLBOTTOM = 41;
    private const int ECMD_SCROLLCENTER = 42;
    private const int ECMD_SCROLLTOP = 43;
    private const int ECMD_SELECTALL = 44;
    private const int ECMD_SELTABIFY = 45;
    private const int ECMD_SELUNTABIFY = 46;
    private const int ECMD_SELLOWCASE = 47;
    private const int ECMD_SELUPCASE = 48;
    private const int ECMD_SELTOGGLECASE = 49;
    private const int ECMD_SELTITLECASE = 50;
    private const int ECMD_SELSWAPANCHOR = 51;
    private const int ECMD_GOTOLINE = 52;
    private const int ECMD_GOTOBRACE = 53;
    private const int ECMD_GOTOBRACE_EXT = 54;
    private const int ECMD_GOBACK = 55;
    private const int ECMD_SELECTMODE = 56;
    private const int ECMD_TOGGLE_OVERTYPE_MODE = 57;
    private const int ECMD_CUT = 58;
    private const int ECMD_COPY = 59;
    private const int ECMD_PASTE = 60;
    private const int ECMD_CUTLINE = 61;
    private const int ECMD_DELETELINE = 62;
    private const int ECMD_DELETEBLANKLINES = 63;
    private const int ECMD_DELETEWHITESPACE = 64;
    private const int ECMD_DELETETOEOL = 65;
    private const int ECMD_DELETETOBOL = 66;
    private const int ECMD_OPENLINEABOVE = 67;
    private const int ECMD_OPENLINEBELOW = 68;
    private const int ECMD_INDENT = 69;
    private const int ECMD_UNINDENT = 70;
    private const int ECMD_UNDO = 71;
    private const int ECMD_UNDONOMOVE = 72;
    private const int ECMD_REDO = 73;
    private const int ECMD_REDONOMOVE = 74;
    private const int ECMD_DELETEALLTEMPBOOKMARKS = 75;
    private const int ECMD_TOGGLETEMPBOOKMARK = 76;
    private const int ECMD_GOTONEXTBOOKMARK = 77;
    private const int ECMD_GOTOPREVBOOKMARK = 78;
    private const int ECMD_FIND = 79;
    private const int ECMD_REPLACE = 80;
    private const int ECMD_REPLACE_ALL = 81;
    private const int ECMD_FINDNEXT = 82;
    private const int ECMD_FINDNEXTWORD = 83;
    private const int ECMD_FINDPREV = 84;
    private const int ECMD_FINDPREVWORD = 85;
    private const int ECMD_FINDAGAIN = 86;
    private const int ECMD_TRANSPOSECHAR = 87;
    private const int ECMD_TRANSPOSEWORD = 88;
    private const int ECMD_TRANSPOSELINE = 89;
    private const int ECMD_SELECTCURRENTWORD = 90;
    private const int ECMD_DELETEWORDRIGHT = 91;
    private const int ECMD_DELETEWORDLEFT = 92;
    private const int ECMD_WORDPREV = 93;
    private const int ECMD_WORDPREV_EXT = 94;
    private const int ECMD_WORDNEXT = 96;
    private const int ECMD_WORDNEXT_EXT = 97;
    private const int ECMD_COMMENTBLOCK = 98;
    private const int ECMD_UNCOMMENTBLOCK = 99;
    private const int ECMD_SETREPEATCOUNT = 100;
    private const int ECMD_WIDGETMARGIN_LBTNDOWN = 101;
    private const int ECMD_SHOWCONTEXTMENU = 102;
    private const int ECMD_CANCEL = 103;
    private const int ECMD_PARAMINFO = 104;
    private const int ECMD_TOGGLEVISSPACE = 105;
    private const int ECMD_TOGGLECARETPASTEPOS = 106;
    private const int ECMD_COMPLETEWORD = 107;
    private const int ECMD_SHOWMEMBERLIST = 108;
    private const int ECMD_FIRSTNONWHITEPREV = 109;
    private const int ECMD_FIRSTNONWHITENEXT = 110;
    private const int ECMD_HELPKEYWORD = 111;
    private const int ECMD_FORMATSELECTION = 112;
    private const int ECMD_OPENURL = 113;
    private const int ECMD_INSERTFILE = 114;
    private const int ECMD_TOGGLESHORTCUT = 115;
    private const int ECMD_QUICKINFO = 116;
    private const int ECMD_LEFT_EXT_COL = 117;
    private const int ECMD_RIGHT_EXT_COL = 118;
    private const int ECMD_UP_EXT_COL = 119;
    private const int ECMD_DOWN_EXT_COL = 120;
    private const int ECMD_TOGGLEWORDWRAP = 121;
    private const int ECMD_ISEARCH = 122;
    private const int ECMD_ISEARCHBACK = 123;
    private const int ECMD_BOL_EXT_COL = 124;
    private const int ECMD_EOL_EXT_COL = 125;
    private const int ECMD_WORDPREV_EXT_COL = 126;
    private const int ECMD_WORDNEXT_EXT_COL = 127;
    private const int ECMD_OUTLN_HIDE_SELECTION = 128;
    private const int ECMD_OUTLN_TOGGLE_CURRENT = 129;
    private const int ECMD_OUTLN_TOGGLE_ALL = 130;
    private const int ECMD_OUTLN_STOP_HIDING_ALL = 131;
    private const int ECMD_OUTLN_STOP_HIDING_CURRENT = 132;
    private const int ECMD_OUTLN_COLLAPSE_TO_DEF = 133;
    private const int ECMD_DOUBLECLICK = 134;
    private const int ECMD_EXTERNALLY_HANDLED_WIDGET_CLICK = 135;
    private const int ECMD_COMMENT_BLOCK = 136;
    private const int ECMD_UNCOMMENT_BLOCK = 137;
    private const int ECMD_OPENFILE = 138;
    private const int ECMD_NAVIGATETOURL = 139;
    private const int ECMD_HANDLEIMEMESSAGE = 140;
    private const int ECMD_SELTOGOBACK = 141;
    private const int ECMD_COMPLETION_HIDE_ADVANCED = 142;
    private const int ECMD_FORMATDOCUMENT = 143;
    private const int ECMD_OUTLN_START_AUTOHIDING = 144;

    // from editids.h in VSIP SDK
    // remark: can be invalid in next VS versions
    private const int cmdidUndo = 0x2b;
    private const int cmdidRedo = 0x1d;
    /// <summary>
    /// GetKeyFromCmdId accepts cmdidDelete only when the group is the 97 command set, whereas
    /// Exec's switch checks cmdidUndo and cmdidRedo by id alone.
    /// </summary>
    private const int cmdidDelete = 0x11;

    /// <summary>
    /// Byte size of the unmanaged buffer that SimulateCharTyped fills with a native VARIANT holding
    /// the character.
    /// </summary>
    private const int VARIANT_SIZE = 64;

    // find target property holding the window frame
    private const uint VSFTPROPID_WINDOW_FRAME = 5;

    #endregion

    #region Native Scrollbar Methods

    /// <summary>
    /// Bar selectors for IVsTextView.GetScrollInfo and SetScrollPosition, used by GetVisibleArea
    /// and the Set*ScrollPosition methods; they are separate from the child-window ids above.
    /// </summary>
    private const int SB_HORZ = 0;
    private const int SB_VERT = 1;

    #endregion

    /// <summary>
    /// Backs the keyed PutData and GetData overloads.
    /// </summary>
    private readonly DefaultUserDataHolderImpl myDataHolder = new DefaultUserDataHolderImpl();
    /// <summary>
    /// KeyPressed handlers, newest first because the add accessor inserts at index 0;
    /// RaiseKeyPressedEvent stops at the first one that sets Handled.
    /// </summary>
    private readonly ArrayList myKeyPressedEventHandlers = new ArrayList();

    // VisualStudio interfaces
    private IVsTextView myTextView;
    /// <summary>
    /// Same COM object as myTextView, cast once in the constructor, so the constructor fails if the
    /// view is not layered. GetTopmostLayer reads the top layer from it for every conversion
    /// between visual and buffer coordinates.
    /// </summary>
    private IVsLayeredTextView myLayeredTextView;
    private DocumentProxy myDocument;
    private VisibleArea myVisibleArea;
    /// <summary>
    /// Connection to the view's IVsTextViewEvents, made in the constructor and disconnected in
    /// Dispose; it routes OnChangeScrollInfo, OnSetFocus and OnKillFocus to this instance.
    /// </summary>
    private NativeMethods.ConnectionPointCookie myTextViewEventsCookie;
    /// <summary>
    /// Filter inserted into the view's command chain, so commands sent to the view reach its Exec
    /// before the filter that follows it.
    /// </summary>
    private MyCommandTarget myCommandTarget;

    private VSEditorManager myEditorManager;

    /// <summary>
    /// Wheel handlers in subscription order; RaiseMouseWheel stops at the first one that marks the
    /// event handled.
    /// </summary>
    private ArrayList myMouseWheelHandlers = new ArrayList();

    // Caret position cache
    private TextRange myCurrentSelection;
    /// <summary>
    /// GetOffset and GetVisualPosition return these cached values rather than querying the view,
    /// and CheckIfSelectionChanged compares against the cached selection. RefreshState,
    /// MoveToOffset, SelectText and FillVirtualSpaceUntilCaret bring them up to date and raise the
    /// change events.
    /// </summary>
    private VisualPosition myCaretVisualPosition;
    private int myCaretOffset;

    /// <summary>
    /// True once the view has a window handle and SubclassWindows has been attempted, either in the
    /// constructor or in the first OnChangeScrollInfo after the handle appears.
    /// </summary>
    private bool myIsHandleAssigned = false;

    // subclass some VS windows
    private MyVsEditPaneWindow myVsEditPaneWindow;
    /// <summary>
    /// All three start without a handle; SubclassWindows attaches them and RemoveSubclassing
    /// detaches them, so Handle == IntPtr.Zero means that window is not subclassed.
    /// </summary>
    private MyVsTextEditPaneWindow myVsTextEditPaneWindow;
    private MyVsScrollBarWindow myVerticalScrollBarWindow;

    /// <summary>
    /// Guid.Empty matches neither command set in GetKeyFromCmdId, so a simulated character sent
    /// with it goes straight to Exec's ECMD_TYPECHAR case.
    /// </summary>
    private static Guid ourEditorCmdGroupGuid = Guid.Empty;

    /// <summary>
    /// Nesting counter for silent mode. Each EnterSilentMode adds one and each LeaveSilentMode
    /// subtracts one, and focus changes are not reported to the editor manager while it is above
    /// zero.
    /// </summary>
    private int myRaiseEventForbidden = 0;

    #region ctors

    /// <summary>
    /// Order matters: the caches are filled from the live view before MyCommandTarget hooks in and
    /// the events are connected. The highlight model is cast to VSHighlightModel so its
    /// highlighter-creation events can bracket silent mode. Subclassing happens here only if the
    /// view already has a window; otherwise OnChangeScrollInfo does it later.
    /// </summary>
    public VSEditor(VSEditorManager editorManager, IVsTextView textView, DocumentProxy document)
    {
      myEditorManager = editorManager;

      myTextView = textView;
      myLayeredTextView = (IVsLayeredTextView) textView;

      myCaretOffset = GetOffsetInternal();
      myCaretVisualPosition = GetVisualPositionInternal();
      myVisibleArea = GetVisibleArea();

      myCommandTarget = new MyCommandTarget(this);
      myCommandTarget.Hook();

      myDocument = document;

      myTextViewEventsCookie = new NativeMethods.ConnectionPointCookie(myTextView, this, typeof (IVsTextViewEvents));

      myCurrentSelection = GetSelection();

      myVsEditPaneWindow = new MyVsEditPaneWindow(this);
      myVsTextEditPaneWindow = new MyVsTextEditPaneWindow(this);
      myVerticalScrollBarWindow = new MyVsScrollBarWindow(this);

      VSHighlightModel model = (VSHighlightModel) myDocument.HighlightModel;
      model.BeforeHighlighterCreated += OnBeforeHighlighterCreated;
      model.AfterHighlighterCreated += OnAfterHighlighterCreated;

      myIsHandleAssigned = myTextView.GetWindowHandle() != IntPtr.Zero;
      if (myIsHandleAssigned)
      {
        SubclassWindows();
      }
    }

    #endregion
  
    #region NativeMethods

    /// <summary>
    /// Width of the error stripe, taken from the system vertical scroll bar width; the text pane is
    /// narrowed and the vertical bar shifted by this amount.
    /// </summary>
    private static int ErrorStripeWidth
    {
      get { return SystemInformation.VerticalScrollBarWidth; }
    }

    /// <summary>
    /// The edit pane is the parent window of the text view's own window.
    /// </summary>
    private IntPtr GetEditPaneHandle()
    {
      return Win32Declarations.GetParent(myTextView.GetWindowHandle());
    }

    private IntPtr GetVerticalScrollBarHandle()
    {
      return Win32Declarations.GetDlgItem(GetEditPaneHandle(), VERTICAL_SCROLL_BAR_ID);
    }

    internal IVsTextView VsTextView
    {
      get { return myTextView; }
    }

    #endregion

    #region IEditor Members

    public bool IsOpened
    {
      get { return myDocument.IsOpened; }
    }

    /// <summary>
    /// Only the edit-pane key yields an area, and only once the edit pane is subclassed: the
    /// error-stripe rectangle in edit-pane client coordinates. Every other case returns
    /// WindowArea.Empty.
    /// </summary>
    public WindowArea GetArea(Key areaKey)
    {
      if (areaKey.Equals(VSEditorManager.EDIT_PANE_KEY) && myVsEditPaneWindow.Handle != IntPtr.Zero)
        return myVsEditPaneWindow.GetErrorStripeArea();
      return WindowArea.Empty;
    }

    /// <summary>
    /// Pixel length of the scroll thumb, from GetScrollBarInfo on the subclassed vertical bar; a
    /// thumb with top 40 and bottom 90 gives 50.
    /// </summary>
    public int VerticalScrollBarThumbHeight
    {
      get
      {
        SCROLLBARINFO info = new SCROLLBARINFO();
        info.cbSize = (uint) Marshal.SizeOf(typeof (SCROLLBARINFO));

        // OBJID_CLIENT == (uint)-4
        Win32Declarations.GetScrollBarInfo(myVerticalScrollBarWindow.Handle, 0xFFFFFFFC, ref info);
        return info.xyThumbBottom - info.xyThumbTop;
      }
    }

    public bool VerticalScrollBarPresents
    {
      // A scroll bar counts as present when the edit pane has a child window with its id.
      get { return Win32Declarations.GetDlgItem(myVsEditPaneWindow.Handle, VERTICAL_SCROLL_BAR_ID) != IntPtr.Zero; }
    }

    public bool HorizontalScrollBarPresents
    {
      get { return Win32Declarations.GetDlgItem(myVsEditPaneWindow.Handle, HORIZONTAL_SCROLL_BAR_ID) != IntPtr.Zero; }
    }
    
    /// <summary>
    /// Iterates a snapshot, so handlers may subscribe or unsubscribe while the event is raised. A
    /// handler that throws is logged and the next one still runs; the first that sets Handled stops
    /// the loop.
    /// </summary>
    private void RaiseKeyPressedEvent(KeyPressedEventArgs key)
    {
      foreach (KeyPressedEventHandler handler in myKeyPressedEventHandlers.ToArray())
      {
        try
        {
          handler(this, key);
          if (key.Handled)
            break;
        }
        catch (Exception e)
        {
          Logger.LogException(e);
        }
      }
    }

    /// <summary>
    /// Selects the caret's line from its start offset to its end offset. When the line is not empty
    /// and the single character at the end offset is CR or LF, the end moves back by one. A line
    /// spanning 10 to 20 whose offset 20 holds LF becomes 10 to 19.
    /// </summary>
    public void SelectLineAtCaret()
    {
      DocumentCoords myDocCoords = myDocument.GetCoordsByOffset(GetOffsetInternal());
      int startOffset = myDocument.GetLineStartOffset(myDocCoords.Line);
      int endOffset = myDocument.GetLineEndOffset(myDocCoords.Line);
      string eolText = myDocument.GetText(new TextRange(endOffset, endOffset + 1));

      if (startOffset < endOffset)
      {
        // remove EOL characters
        if (eolText == "\n" || eolText == "\r")
        {
          endOffset--;
        }
      }

      SelectText(new TextRange(startOffset, endOffset));
    }

    /// <summary>
    /// Reads the view's anchor and active end, converts each to a buffer offset and returns them
    /// ordered so StartOffset is the smaller; a selection dragged backwards from 50 to 30 still
    /// comes back as 30 to 50. On any failure it logs and returns TextRange.InvalidRange.
    /// </summary>
    public TextRange GetSelection()
    {
      try
      {
        int startLine, startCol, endLine, endCol;
        myTextView.GetSelection(out startLine, out startCol, out endLine, out endCol);

        // it is important to call GetNearestPosition on startLine, startCol to correctly process 
        // virtual spaces at the end of line 

        int endOffset, dummy;
        myTextView.GetNearestPosition(startLine, startCol, out endOffset, out dummy);

        int startOffset, endDummy;
        myTextView.GetNearestPosition(endLine, endCol, out startOffset, out endDummy);

        return startOffset > endOffset ? new TextRange(endOffset, startOffset) : new TextRange(startOffset, endOffset);
      }
      catch (Exception e)
      {
        Logger.LogException(e);
        return TextRange.InvalidRange;
      }
    }

    /// <summary>
    /// Converts both offsets to line and column, then sets the selection with the anchor at
    /// EndOffset and the active end at StartOffset, following SetSelection's anchor-then-end
    /// parameter order. CheckIfSelectionChanged then raises SelectionChanged immediately instead of
    /// at the next refresh.
    /// </summary>
    public void SelectText(TextRange selection)
    {
      try
      {
        int startLine, startCol;
        myTextView.GetLineAndColumn(selection.StartOffset, out startLine, out startCol);

        int endLine, endCol;
        myTextView.GetLineAndColumn(selection.EndOffset, out endLine, out endCol);

        myTextView.SetSelection(endLine, endCol, startLine, startCol);
        CheckIfSelectionChanged();
      }
      catch (Exception e)
      {
        Logger.LogException(e);
      }
    }

    private SelectionChangedEventHandler myHandler;

    /// <summary>
    /// Synchronized accessors lock on this instance; CheckIfSelectionChanged calls the handler with
    /// the previous and new ranges.
    /// </summary>
    public event SelectionChangedEventHandler SelectionChanged
    {
      [MethodImpl (MethodImplOptions.Synchronized)]
      add { myHandler += value ; }
      [MethodImpl (MethodImplOptions.Synchronized)]
      remove { myHandler -= value ; }
    }

    /// <summary>
    /// Inserts spaces so a caret standing in virtual space past the end of a line gets real text
    /// under it. The live offset's visual position is compared with the cached caret visual
    /// position. On the same line, with the caret at column 10 and the offset at column 4, six
    /// spaces are inserted at the offset's line and column. UpdateCaretOffset then raises
    /// CaretMoved for the new offset.
    /// </summary>
    public void FillVirtualSpaceUntilCaret()
    {
      int offsetBeforeReplace = GetOffsetInternal();

      VisualPosition beforeReplace = GetVisualPosition(offsetBeforeReplace);
      VisualPosition caret = CaretModel.GetVisualPosition();

      if (beforeReplace.VisualLine == caret.VisualLine && caret.VisualColumn > beforeReplace.VisualColumn)
      {
        DocumentCoords coords = Document.GetCoordsByOffset(offsetBeforeReplace);
        string replaceText = new string(' ', caret.VisualColumn - beforeReplace.VisualColumn);
        myTextView.ReplaceTextOnLine(coords.Line, coords.Column, 0, replaceText, replaceText.Length);

        UpdateCaretOffset();
      }
    }

    private CaretMovedEventHandler myCaretHandler;
    public event CaretMovedEventHandler CaretMoved
    {
      [MethodImpl (MethodImplOptions.Synchronized)]
      add { myCaretHandler += value ; }
      [MethodImpl (MethodImplOptions.Synchronized)]
      remove { myCaretHandler -= value ; }
    }

    /// <summary>
    /// Moves the caret through the view and refreshes the cache at once so CaretMoved fires now; a
    /// failed conversion or move is logged and leaves the cache as it was.
    /// </summary>
    public void MoveToOffset(int offset)
    {
      try
      {
        int line, col;
        myTextView.GetLineAndColumn(offset, out line, out col);
        myTextView.SetCaretPos(line, col);

        CheckIfCaretPositionChanged();
      }
      catch (Exception e)
      {
        Logger.LogException(e);
      }
    }

    /// <summary>
    /// Returns the cached offset, which can lag behind the view until the next RefreshState, timer
    /// tick or command; GetOffsetInternal asks the view directly.
    /// </summary>
    public int GetOffset()
    {
      return myCaretOffset;
    }

    /// <summary>
    /// Reads the caret's line and column and converts them to a buffer offset; any exception yields
    /// 0.
    /// </summary>
    private int GetOffsetInternal()
    {
      try
      {
        int line, col;
        myTextView.GetCaretPos(out line, out col);

        int offset, dummy;
        myTextView.GetNearestPosition(line, col, out offset, out dummy);
        return offset;
      }
      catch (Exception)
      {
        return 0;
      }
    }

    public VisualPosition GetVisualPosition()
    {
      return myCaretVisualPosition;
    }

    /// <summary>
    /// Maps the caret's buffer line and column into the coordinates of the topmost text layer
    /// rather than the buffer; returns VisualPosition.Empty on failure.
    /// </summary>
    public VisualPosition GetVisualPositionInternal()
    {
      try
      {
        int line, col;
        myTextView.GetCaretPos(out line, out col);

        IVsTextLayer pTopLayer = GetTopmostLayer();
        int visualLine, visualColumn;
        pTopLayer.BaseLineIndexToLocal(line, col, out visualLine, out visualColumn);

        return new VisualPosition(visualLine, visualColumn);
      }
      catch (Exception)
      {
        return VisualPosition.Empty;
      }
    }
    
    /// <summary>
    /// Uses the live caret offset, not the cache.
    /// </summary>
    public DocumentCoords GetLogicalPosition()
    {
      return Document.GetCoordsByOffset(GetOffsetInternal());
    }

    /// <summary>
    /// Reads the frame through the view's find-target property; returns null when the view does not
    /// implement IVsFindTarget or the property does not hold a window frame.
    /// </summary>
    internal IVsWindowFrame GetWindowFrame()
    {
      IVsFindTarget ff = myTextView as IVsFindTarget;
      if (ff == null)
        return null;

      object frame;
      ff.GetProperty(VSFTPROPID_WINDOW_FRAME, out frame);
      return frame as IVsWindowFrame;
    }

    /// <summary>
    /// The setter requires a DocumentProxy; any other IDocument fails the cast.
    /// </summary>
    public IDocument Document
    {
      get { return myDocument; }
      set { myDocument = (DocumentProxy) value; }
    }

    /// <summary>
    /// Shows the hosting frame when one is found, then focuses the view's window either way.
    /// </summary>
    public void Show()
    {
      IVsWindowFrame frame = GetWindowFrame();
      if (frame != null)
        frame.Show();
      Activate();
    }

    public void Activate()
    {
      Win32Declarations.SetFocus(myTextView.GetWindowHandle());
    }

    public void ScrollToCaret(ScrollType scrollType)
    {
      // Height comes from the cached myVisibleArea, which OnChangeScrollInfo keeps current.
      int vislines = myVisibleArea.BottomRightCorner.VisualLine - myVisibleArea.TopLeftCorner.VisualLine;
      int vislineCaret = GetVisualPositionInternal().VisualLine;

      switch (scrollType)
      {
        case ScrollType.TOP:
          myTextView.SetScrollPosition(HORIZONTAL_SCROLL_BAR_ID, vislineCaret);
          break;
        case ScrollType.CENTERED:
          myTextView.SetScrollPosition(HORIZONTAL_SCROLL_BAR_ID, Math.Max(0, vislineCaret - vislines/3));
            // Max - to avoud negative values
          break;
        default:
          Logger.Assert(false);
          break;
      }
    }

    #region ITextControl Members

    public int Offset
    {
      get { return GetOffset(); }
    }

    /// <summary>
    /// Moves first so the scroll uses the new caret line.
    /// </summary>
    public void MoveTo(int offset, TextControlScrollType scrollType)
    {
      MoveToOffset(offset);
      ScrollToCaret(scrollType);
    }

    public TextRange Range
    {
      get { return GetSelection(); }
    }

    public void SetRange(TextRange range)
    {
      SelectText(range);
    }

    /// <summary>
    /// Queries the view each time rather than using the cached selection.
    /// </summary>
    public bool HasSelection
    {
      get { return GetSelection().Length > 0; }
    }

    /// <summary>
    /// The view scrolls with the caret on the top line, or a third down (every other type).
    /// </summary>
    public void ScrollToCaret(TextControlScrollType scrollType)
    {
      ScrollToCaret(scrollType == TextControlScrollType.TOP ? ScrollType.TOP : ScrollType.CENTERED);
    }

    public void ScrollTo(VisualPosition position, TextControlScrollType scrollType)
    {
      int line = position.VisualLine;
      if (scrollType != TextControlScrollType.TOP)
        line = Math.Max(0, line - (myVisibleArea.BottomRightCorner.VisualLine - myVisibleArea.TopLeftCorner.VisualLine)/3);
      SetVerticalScrollPosition(line);
    }

    public IMarkupModel MarkupModel
    {
      get { return DocumentMarkupManager.Instance.GetMarkupModel(Document); }
    }

    public ITextControlWindowModel WindowModel
    {
      get { return this; }
    }

    void ITextControlWindowModel.Focus()
    {
      Activate();
    }

    /// <summary>
    /// Raised when the view gets the focus, as the editor manager's EditorActivated is.
    /// </summary>
    public event TextControlEventHandler GotFocus;

    public VisualPosition OffsetToVisual(int offset)
    {
      return GetVisualPosition(offset);
    }

    #endregion

    public ICaretModel CaretModel
    {
      get { return this; }
    }

    public ISelectionModel SelectionModel
    {
      get { return this; }
    }

    public IHighlightModel HighlightModel
    {
      get { return myDocument.HighlightModel; }
    }

    public IScrollingModel ScrollingModel
    {
      get { return this; }
    }

    /// <summary>
    /// Line height in pixels as reported by the view.
    /// </summary>
    public int GetLineHeight()
    {
      int pixelHeight;
      myTextView.GetLineHeight(out pixelHeight);
      return pixelHeight;
    }

    /// <summary>
    /// The offset goes to document line and column first, then into topmost-layer coordinates.
    /// </summary>
    public VisualPosition GetVisualPosition(int offset)
    {
      return GetVisualPosition(myDocument.GetCoordsByOffset(offset));
    }

    /// <summary>
    /// Converts buffer coordinates to topmost-layer coordinates; returns VisualPosition.Empty when
    /// the layer call fails.
    /// </summary>
    public VisualPosition GetVisualPosition(DocumentCoords documentCoords)
    {
      try
      {
        IVsTextLayer pTopLayer = GetTopmostLayer();
        int visualLine, visualColumn;
        pTopLayer.BaseLineIndexToLocal(documentCoords.Line, documentCoords.Column, out visualLine, out visualColumn);
        return new VisualPosition(visualLine, visualColumn);
      }
      catch (Exception)
      {
        return VisualPosition.Empty;
      }
    }

    public Point GetScreenPositionFromOffset(int offset)
    {
      DocumentCoords coords = myDocument.GetCoordsByOffset(offset);
      return GetScreenPositionFromDocumentCoords(coords);
    }

    /// <summary>
    /// Passes the visual line and column to GetNearestPosition and returns the number of virtual
    /// spaces it reports; returns 0 after logging a failure.
    /// </summary>
    public int GetVirtualSpacesCount(VisualPosition visualPosition)
    {
      try
      {
        int dummy, virtSpaces;
        myTextView.GetNearestPosition(visualPosition.VisualLine, visualPosition.VisualColumn, out dummy, out virtSpaces);
        return virtSpaces;
      }
      catch (Exception e)
      {
        Logger.LogException(e);
        return 0;
      }
    }

    /// <summary>
    /// Goes from visual position to offset, to document coordinates, to a screen point; an
    /// unmappable position gives offset -1.
    /// </summary>
    public Point GetScreenPositionFromVisualPosition(VisualPosition visualPosition)
    {
      return GetScreenPositionFromOffset(GetOffsetFromVisualPosition(visualPosition));
    }

    /// <summary>
    /// Gets the point in the text view's client coordinates and converts it to screen coordinates;
    /// returns Point.Empty when the view call fails.
    /// </summary>
    public Point GetScreenPositionFromDocumentCoords(DocumentCoords docCoords)
    {
      POINT[] point = new POINT[1];
      try
      {
        myTextView.GetPointOfLineColumn(docCoords.Line, docCoords.Column, point);
        IntPtr hwnd = myTextView.GetWindowHandle();
        POINTAPI screenPoint = new POINTAPI(point[0].x, point[0].y);
        Win32Declarations.ClientToScreen(hwnd, ref screenPoint);
        return new Point(screenPoint.x, screenPoint.y);
      }
      catch (Exception e)
      {
        Logger.LogExceptionSilently(e);
        return Point.Empty;
      }
    }

    public event KeyPressedEventHandler KeyPressed
    {
      add { myKeyPressedEventHandlers.Insert(0, value); }
      remove { myKeyPressedEventHandlers.Remove(value); }
    }

    /// <summary>
    /// Maps a topmost-layer position back to buffer line and column, then to an offset through
    /// GetNearestPosition. A result of -1 signals failure, and GetVisibleRange checks for it.
    /// </summary>
    public int GetOffsetFromVisualPosition(VisualPosition visualPos)
    {
      try
      {
        int offset, dummy;
        IVsTextLayer pTopLayer = GetTopmostLayer();
        int line, col;
        pTopLayer.LocalLineIndexToBase(visualPos.VisualLine, visualPos.VisualColumn, out line, out col);
        myTextView.GetNearestPosition(line, col, out offset, out dummy);
        return offset;
      }
      catch (Exception)
      {
        return -1;
      }
    }

    public DocumentCoords GetCoordsFromVisualPosition(VisualPosition visualPos)
    {
      return myDocument.GetCoordsByOffset(GetOffsetFromVisualPosition(visualPos));
    }

    /// <summary>
    /// Packs the character into a native VARIANT and runs it through this editor's own command
    /// filter, so KeyPressed handlers and CharTypedHandler receive it as they would a typed
    /// character. The wrapper frees the buffer after Exec returns.
    /// </summary>
    public void SimulateCharTyped(char c)
    {
      using (UnmanagedAllocWrapper allocWrapper = new UnmanagedAllocWrapper(VARIANT_SIZE))
      {
        Marshal.GetNativeVariantForObject(c, allocWrapper.Pointer);
        myCommandTarget.Exec(ref ourEditorCmdGroupGuid, ECMD_TYPECHAR, 0, allocWrapper.Pointer, IntPtr.Zero);
      }
    }

    #endregion

    internal void Close()
    {
      myTextView.CloseView();
    }

    #region Microsoft.Win32.IEditor Members

    /// <summary>
    /// Refreshes caret and selection first so callers that look the editor up by data id see
    /// current state; only the id "editor" returns anything.
    /// </summary>
    public object GetData(string dataID)
    {
      RefreshState();
      if ( dataID.Equals("editor") )
        return this;
      return null;
    }

    public bool IsFocused
    {
      // True when the calling thread's focus window is the text view's window.
      get { return (IntPtr) Win32Declarations.GetFocus() == myTextView.GetWindowHandle(); }
    }

    public void PutData<T>(Key<T> key, T val) where T : class
    {
      myDataHolder.PutData(key, val);
    }

    public T GetData<T>(Key<T> key) where T : class
    {
      return myDataHolder.GetData(key);
    }

    public void PutData(Key key, object val)
    {
      myDataHolder.PutData(key, val);
    }

    public object GetData(Key key)
    {
      return myDataHolder.GetData(key);
    }

    #endregion

    private VisibleArea CreateVisibleAreaFromScrollInfo(int firstVisLine, int firstVisCol, 
      int numVisLines, int numVisCols, int maxLine, int maxCol)
    {
      return new VisibleArea(new VisualPosition(firstVisLine, firstVisCol),
        new VisualPosition(Math.Min(firstVisLine + numVisLines, maxLine),
        Math.Min(firstVisCol + numVisCols, maxCol)));
    }

    /// <summary>
    /// Builds the visible area from the view's horizontal and vertical scroll info.
    /// </summary>
    private VisibleArea GetVisibleArea()
    {
      int minColumn, maxColumn, horizontalViewSize, firstVisibleColumn;
      myTextView.GetScrollInfo(SB_HORZ, out minColumn, out maxColumn, out horizontalViewSize, out firstVisibleColumn);
      int minLine, maxLine, verticalViewSize, firstVisibleLine;
      myTextView.GetScrollInfo(SB_VERT, out minLine, out maxLine, out verticalViewSize, out firstVisibleLine);
      return CreateVisibleAreaFromScrollInfo(firstVisibleLine, firstVisibleColumn, verticalViewSize, horizontalViewSize, maxLine, maxColumn);
    }

    /// <summary>
    /// Compares the live selection with the cache and raises SelectionChanged with the old and new
    /// ranges. The cache is updated only after the handler returns, so a handler exception leaves
    /// the cache unchanged and propagates to the caller.
    /// </summary>
    private void CheckIfSelectionChanged()
    {
      TextRange selection = GetSelection();
      if (selection != myCurrentSelection)
      {
        if (myHandler != null)
          myHandler(new SelectionChangedEventArgs(myCurrentSelection, selection));
        myCurrentSelection = selection;
      }
    }

    /// <summary>
    /// Raises CaretMoved only when the offset changed.
    /// </summary>
    private void UpdateCaretOffset()
    {
      int oldOffset = myCaretOffset;
      int newOffset = GetOffsetInternal();
      if (newOffset != oldOffset)
      {
        myCaretOffset = newOffset;
        if (myCaretHandler != null)
          myCaretHandler(new CaretMovedEventArgs(this, oldOffset, myCaretOffset));
      }
    }

    /// <summary>
    /// The visual position is the primary check: when it changed, both cached values are replaced
    /// and CaretMoved fires, with handler errors logged. The trailing UpdateCaretOffset covers an
    /// offset change with no visual change. It fires nothing more when the first branch already
    /// stored the new offset.
    /// </summary>
    private void CheckIfCaretPositionChanged()
    {
      VisualPosition newCaretPos = GetVisualPositionInternal();
      if (newCaretPos != myCaretVisualPosition)
      {
        int newOffset = GetOffsetInternal();
        try
        {
          int oldOffset = myCaretOffset;
          myCaretVisualPosition = newCaretPos;
          myCaretOffset = newOffset;
          if (myCaretHandler != null)
            myCaretHandler(new CaretMovedEventArgs(this, oldOffset, myCaretOffset));
        }
        catch (Exception e)
        {
          Logger.LogException(e);
        }
      }
      UpdateCaretOffset();
    }

    /// <summary>
    /// Polling entry point; skipped when the view is not focused, and exceptions are logged rather
    /// than escaping to the caller.
    /// </summary>
    internal void OnTimerTick()
    {
      try
      {
        if (!IsFocused) return;

        RefreshState();
      }
      catch (Exception e)
      {
        Logger.LogException(e);
      }
    }

    /// <summary>
    /// Selection first, then caret; each raises its own event only on change.
    /// </summary>
    internal void RefreshState()
    {
      CheckIfSelectionChanged();
      CheckIfCaretPositionChanged();
    }

    /// <summary>
    /// Length of a topmost-layer line; 0 on failure, which makes GetVisibleRange ask for column -1.
    /// </summary>
    private int GetLengthOfVisualLine(int visualLine)
    {
      try
      {
        IVsTextLayer pTopLayer = GetTopmostLayer();
        int length;
        pTopLayer.GetLengthOfLine(visualLine, out length);
        return length;
      }
      catch (Exception)
      {
        return 0;
      }
    }

    /// <summary>
    /// Subclasses the text view's own window.
    /// </summary>
    private class MyVsTextEditPaneWindow: NativeWindow
    {
      private VSEditor myOwner;

      public MyVsTextEditPaneWindow(VSEditor owner)
      {
        myOwner = owner;
      }

      protected override void WndProc(ref Message m)
      {
        switch (m.Msg)
        {
          // Raises Click before the view handles the button-up.
          case (int) Win32Constants.WM_LBUTTONUP:
            myOwner.RaiseClick();
            base.WndProc(ref m);
            break;
          // Narrows every proposed width by the stripe width. The changed WINDOWPOS is written
          // back, and this message is not passed to the default procedure.
          case (int) Win32Constants.WM_WINDOWPOSCHANGING:
            IntPtr lParam = m.LParam;
            WINDOWPOS windowPos = (WINDOWPOS) Marshal.PtrToStructure(lParam, typeof (WINDOWPOS));

            // decrease width to accomodate error stripe
            windowPos.cx -= ErrorStripeWidth;

            Marshal.StructureToPtr(windowPos, lParam, false);
            break;
          // lParam holds screen coordinates as signed low and high words, which are converted to
          // client coordinates; the wheel delta is the high word of wParam. Default processing
          // runs only when no wheel handler marked the event handled.
          case (int) Win32Constants.WM_MOUSEWHEEL:
            int x = unchecked ((short)(int)m.LParam);
            int y = unchecked ((int)m.LParam >> 16);
            POINTAPI point = new POINTAPI(x, y);
            Win32Declarations.ScreenToClient(Handle, ref point);

            MouseEventArgsEx args = new MouseEventArgsEx(MouseButtons.None, 0, point.x, point.y, unchecked((int)m.WParam >> 16));
            myOwner.RaiseMouseWheel(args);
            if (!args.IsHandled)
              base.WndProc(ref m);
            break;
          default:
            base.WndProc(ref m);
            break;
        }
      }
    }
    
    public VisibleArea VisibleArea
    {
      get { return myVisibleArea; }
    }

    public void SetVerticalScrollPosition(int firstVisibleLine)
    {
      myTextView.SetScrollPosition(SB_VERT, firstVisibleLine);
    }

    public void SetHorizontalScrollPosition(int firstVisibleColumn)
    {
      myTextView.SetScrollPosition(SB_HORZ, firstVisibleColumn);
    }

    /// <summary>
    /// Spans from the first visible character to the last character of the last visible line. If
    /// the bottom corner cannot be mapped, the end falls back to the last document offset. Any
    /// exception yields the whole document, for example 0 to 499 for 500 characters.
    /// </summary>
    public TextRange GetVisibleRange()
    {
      try
      {
        int endLine = myVisibleArea.BottomRightCorner.VisualLine;
        VisualPosition bottomRight = new VisualPosition(endLine, GetLengthOfVisualLine(endLine) - 1);
        int startOffset = GetOffsetFromVisualPosition(myVisibleArea.TopLeftCorner);
        int endOffset = GetOffsetFromVisualPosition(bottomRight);
        if (endOffset == -1)
          endOffset = myDocument.GetTextLength() - 1;
        return new TextRange(startOffset, endOffset);
      }
      catch (Exception e)
      {
        Logger.LogExceptionSilently(e);
        return new TextRange(0, myDocument.GetTextLength() - 1);
      }
    }

    private VisibleAreaChangedEventHandler myVisibleAreaHandler;

    public event VisibleAreaChangedEventHandler VisibleAreaChanged
    {
      [MethodImpl (MethodImplOptions.Synchronized)]
      add { myVisibleAreaHandler += value ; }
      [MethodImpl (MethodImplOptions.Synchronized)]
      remove { myVisibleAreaHandler -= value ; }
    }

    /// <summary>
    /// Subclasses the edit pane, the parent of the text view, to paint and track the mouse over the
    /// error stripe and to pick up the vertical scroll bar once it exists.
    /// </summary>
    private class MyVsEditPaneWindow: NativeWindow, IWindow, IWin32Window
    {
      private VSEditor myOwner;

      /// <summary>
      /// Set on the first move after the mouse enters and cleared on WM_MOUSELEAVE; it decides when
      /// leave tracking must be requested again.
      /// </summary>
      private bool myIsMouseInsideWindow = false;

      // used to optimize TrackMouseEvent
      private bool myIsMouseHovering = false;

      public MyVsEditPaneWindow(VSEditor owner)
      {
        myOwner = owner;
      }

      public Rectangle Bounds
      {
        get
        {
          RECT rect = RECT.Empty;
          Win32Declarations.GetWindowRect(Handle, ref rect);
          return Win32Declarations.RECTToRectangle(rect);
        }
      }

      /// <summary>
      /// The rightmost ErrorStripeWidth pixels of the client area at full height. An 800 by 600
      /// client area with a 17 pixel stripe gives x 783, y 0, width 17, height 600.
      /// </summary>
      public Rectangle GetErrorStripeRectangle()
      {
        RECT rect = new RECT();
        Win32Declarations.GetClientRect(Handle, ref rect);
        return new Rectangle(rect.right - ErrorStripeWidth, rect.top, ErrorStripeWidth, rect.bottom - rect.top);
      }

      public WindowArea GetErrorStripeArea()
      {
        return new WindowArea(this, GetErrorStripeRectangle());
      }

      protected override void WndProc(ref Message m)
      {
        switch (m.Msg)
        {
          // The painter draws after default painting, so the stripe is drawn over the pane's own
          // output.
          case (int) Win32Constants.WM_PAINT:
            base.WndProc(ref m);

            ICustomEditorWindowHandler painter = myOwner.myEditorManager.EditPanePainter;
            if (painter != null)
            {
              using (Graphics graphics = Graphics.FromHwnd(Handle))
              {
                painter.Paint(myOwner, graphics, GetErrorStripeRectangle());
              }
            }
            break;
          // The vertical bar may be created after subclassing, so each resize looks for it again
          // until it is found.
          case (int) Win32Constants.WM_SIZE:
            if (myOwner.myVerticalScrollBarWindow.Handle == IntPtr.Zero)
            {
              IntPtr vScrollBar = Win32Declarations.GetDlgItem(Handle, VERTICAL_SCROLL_BAR_ID);
              if (vScrollBar != IntPtr.Zero)
              {
                myOwner.myVerticalScrollBarWindow.AssignHandle(vScrollBar);
              }
            }
            base.WndProc(ref m);
            break;
          // Restores the cursor that was current before the default handler ran.
          case (int) Win32Constants.WM_SETCURSOR:
            Cursor currentCursor = Cursor.Current;
            base.WndProc(ref m);
            Cursor.Current = currentCursor;
            break;
          // Any movement ends a hover; tracking is requested once per entry, because a leave ends
          // the tracking.
          case (int) Win32Constants.WM_MOUSEMOVE:
            base.WndProc(ref m);
            myIsMouseHovering = false;
            if (!myIsMouseInsideWindow)
            {
              TrackMouseEvent((uint) (TrackMouseEventFlags.TME_HOVER | TrackMouseEventFlags.TME_LEAVE));
              myIsMouseInsideWindow = true;
            }
            break;
          // The click point comes from lParam in client coordinates and goes to the painter's
          // OnMouseClick after default processing.
          case (int) Win32Constants.WM_LBUTTONUP:
            base.WndProc(ref m);
            Point clickPoint = new Point(
              (int) Win32Declarations.LOWORD((uint) m.LParam),
              (int) Win32Declarations.HIWORD((uint) m.LParam));

            ICustomEditorWindowHandler clickHandler = myOwner.myEditorManager.EditPanePainter;
            if (clickHandler != null)
              clickHandler.OnMouseClick(myOwner, clickPoint);
            break;
          // Hover tracking is one-shot, so it is re-armed here; the handler hears only the first
          // hover after each move.
          case (int) Win32Constants.WM_MOUSEHOVER:
            base.WndProc(ref m);
            TrackMouseEvent((uint) TrackMouseEventFlags.TME_HOVER);
            Point poi = new Point(
              (int) Win32Declarations.LOWORD((uint) m.LParam),
              (int) Win32Declarations.HIWORD((uint) m.LParam));
            if (!myIsMouseHovering)
            {
              myIsMouseHovering = true;
              ICustomEditorWindowHandler handler = myOwner.myEditorManager.EditPanePainter;
              if (handler != null)
                handler.OnMouseHover(myOwner, poi);
            }
            break;
          // Clears both flags so the next move requests hover and leave tracking again.
          case (int) Win32Constants.WM_MOUSELEAVE:
            base.WndProc(ref m);
            myIsMouseInsideWindow = false;
            myIsMouseHovering = false;
            ICustomEditorWindowHandler leaveHandler = myOwner.myEditorManager.EditPanePainter;
            if (leaveHandler != null)
              leaveHandler.OnMouseLeave(myOwner);
            break;
          default:
            base.WndProc(ref m);
            break;
        }
      }

      /// <summary>
      /// Requests WM_MOUSEHOVER and/or WM_MOUSELEAVE for the edit pane according to flags, with a
      /// 50 ms hover delay.
      /// </summary>
      public void TrackMouseEvent(uint flags)
      {
        TRACKMOUSEEVENT tme = new TRACKMOUSEEVENT();
        tme.cbSize = Marshal.SizeOf(tme);
        tme.hwndTrack = Handle;
        tme.dwHoverTime = 50; // hover time in milliseconds
        tme.dwFlags = flags;
        Win32Declarations.TrackMouseEvent(ref tme);
      }

      #region IWindow Members

      IntPtr IWin32Window.Handle
      {
        get { return Handle; }
      }

      #endregion
    }

    /// <summary>
    /// Subclasses the vertical scroll bar to reposition it beside the error stripe.
    /// </summary>
    private class MyVsScrollBarWindow: NativeWindow
    {
      private VSEditor myOwner;

      public MyVsScrollBarWindow(VSEditor owner)
      {
        myOwner = owner;
      }

      private Rectangle GetParentBounds()
      {
        IntPtr hwnd = Win32Declarations.GetParent(Handle);
        RECT rect = new RECT();
        Win32Declarations.GetWindowRect(hwnd, ref rect);
        return new Rectangle(rect.left, rect.top, rect.right - rect.left, rect.bottom - rect.top);
      }

      private IntPtr GetHorizontalScrollBar()
      {
        return Win32Declarations.GetDlgItem(Win32Declarations.GetParent(Handle), HORIZONTAL_SCROLL_BAR_ID);
      }

      protected override void WndProc(ref Message m)
      {
        switch (m.Msg)
        {
          // Moves the bar left by the stripe width and stretches it from the top of the parent.
          // Its height is the parent's, minus the horizontal bar's height when that bar exists: a
          // parent 600 high with a 17 pixel horizontal bar gives 583. Unlike the text pane
          // handler, this one passes the modified message on.
          case (int) Win32Constants.WM_WINDOWPOSCHANGING:
            IntPtr lParam = m.LParam;
            WINDOWPOS windowPos = (WINDOWPOS) Marshal.PtrToStructure(lParam, typeof (WINDOWPOS));
            windowPos.x -= ErrorStripeWidth;
            windowPos.y = 0;
            windowPos.cy = GetParentBounds().Height;

            if (GetHorizontalScrollBar() != IntPtr.Zero)
            {
              windowPos.cy -= SystemInformation.HorizontalScrollBarHeight;
            }

            Marshal.StructureToPtr(windowPos, lParam, false);
            base.WndProc(ref m);
            break;
          default:
            base.WndProc(ref m);
            break;
        }
      }
    }

    /// <summary>
    /// Calls wheel handlers in subscription order until one marks the event handled.
    /// </summary>
    public void RaiseMouseWheel(MouseEventArgsEx e)
    {
      foreach(MouseEventHandlerEx handler in myMouseWheelHandlers)
      {
	      handler(this, e);
        if (e.IsHandled) break;
      }
    }

    /// <summary>
    /// Command filter inserted in the view's chain; it turns selected commands into key events or
    /// editor-manager actions and forwards the rest.
    /// </summary>
    private class MyCommandTarget: IOleCommandTarget
    {
      private IOleCommandTarget myNextFilter;
      private VSEditor myOwner;

      /// <summary>
      /// Holds the arguments of the command being executed, so the next filter can receive them
      /// later, including through ExecuteEditorAction.
      /// </summary>
      private MyOleCommandArgs myCurrOleCommandArgs = new MyOleCommandArgs();
      private VSCommandProcessor myVsCommandProcessor;
      private static readonly Guid CLSID_StandardCommandSet97 = new Guid(0x5efc7975, 0x14bc, 0x11cf, 0x9b, 0x2b, 0x00, 0xaa, 0x00, 0x57, 0x3c, 0xd6);
      private static readonly Guid CMDSETID_StandardCommandSet2K = new Guid(0x1496a755, 0x94de, 0x11d0, 0x8c, 0x3f, 0x00, 0xc0, 0x4f, 0xc2, 0xaa, 0xe2);

      public MyCommandTarget(VSEditor editor)
      {
        myOwner = editor;
        // Exec calls Begin and End methods on this without a null check, so
        // CommandProcessor.Instance has to be a VSCommandProcessor.
        myVsCommandProcessor = CommandProcessor.Instance as VSCommandProcessor;
      }

      /// <summary>
      /// AddCommandFilter returns the filter that was next in line; commands this filter does not
      /// consume are sent there.
      /// </summary>
      public void Hook()
      {
        IOleCommandTarget next;
        myOwner.myTextView.AddCommandFilter(this, out next);
        myNextFilter = next;
      }

      public void Unhook()
      {
        myOwner.myTextView.RemoveCommandFilter(this);
      }

      /// <summary>
      /// Maps a command to a key and editor action. In the 97 set only delete is mapped. In the 2K
      /// set, arrows, Enter, Backspace, cancel, page up and down, Tab and Shift+Tab are mapped,
      /// using the same numbers as the ECMD_ constants. Anything else, including an unknown group,
      /// gives Keys.None and UNKNOWN.
      /// </summary>
      private Keys GetKeyFromCmdId(ref Guid pGuidCmdGroup, uint nCmdID, out EditorActions action)
      {
        if (pGuidCmdGroup == CLSID_StandardCommandSet97)
        {
          switch (nCmdID)
          {
            case cmdidDelete:
              action = EditorActions.DELETE;
              return Keys.Delete;
            default:
              action = EditorActions.UNKNOWN;
              return Keys.None;
          }
        }
        else if (pGuidCmdGroup == CMDSETID_StandardCommandSet2K)
        {
          switch (nCmdID)
          {
            case 11:
              action = EditorActions.CARET_UP;
              return Keys.Up;
            case 13:
              action = EditorActions.CARET_DOWN;
              return Keys.Down;
            case 7:
              action = EditorActions.CARET_LEFT;
              return Keys.Left;
            case 9:
              action = EditorActions.CARET_RIGHT;
              return Keys.Right;
            case 3:
              action = EditorActions.ENTER;
              return Keys.Enter;
            case 2:
              action = EditorActions.BACKSPACE;
              return Keys.Back;
            case 103:
              action = EditorActions.ESCAPE;
              return Keys.Cancel;
            case 27:
              action = EditorActions.PAGE_UP;
              return Keys.PageUp;
            case 29:
              action = EditorActions.PAGE_DOWN;
              return Keys.PageDown;
            case 4:
              action = EditorActions.TAB;
              return Keys.Tab;
            case 5:
              action = EditorActions.BACKTAB;
              return Keys.Shift | Keys.Tab;
            default:
              action = EditorActions.UNKNOWN;
              return Keys.None;
          }
        }
        else
        {
          action = EditorActions.UNKNOWN;
          return Keys.None;
        }
      }

      /// <summary>
      /// Forwards the stored command; an exception from the next filter is logged and reported as
      /// 0.
      /// </summary>
      public int DelegateCommandToNextFilter()
      {
        return myCurrOleCommandArgs.Exec(myNextFilter);
      }

      /// <summary>
      /// For C# files the filter is removed and added again on each command, which refreshes
      /// myNextFilter. The arguments are stored next so later forwarding uses them. Mapped keys go
      /// to KeyPressed handlers, then to the editor manager's handler, and the command is consumed
      /// with 0. Each path that raises events runs RefreshState before EndCommand.
      /// </summary>
      public int Exec(ref Guid pguidCmdGroup, uint nCmdID, uint nCmdexecopt, IntPtr pvaIn, IntPtr pvaOut)
      {
        if (myOwner.IsCSharpFile)
        {
          Unhook();
          Hook();
        }

        myCurrOleCommandArgs.Init(pguidCmdGroup, nCmdID, nCmdexecopt, pvaIn, pvaOut);

        EditorActions action;
        Keys key = GetKeyFromCmdId(ref pguidCmdGroup, nCmdID, out action);
        if (key != Keys.None)
        {
          myVsCommandProcessor.BeginVsCommand();

          try
          {
            KeyPressedEventArgs e = new KeyPressedEventArgs(myOwner, key);
            myOwner.RaiseKeyPressedEvent(e);
            if (!e.Handled)
            {
              if (action != EditorActions.UNKNOWN)
              {
                myOwner.myEditorManager.GetHandler(action)(myOwner);
                return 0;
              }
              return DelegateCommandToNextFilter();
            }
            return 0;
          }
          finally
          {
            myOwner.RefreshState();
            myVsCommandProcessor.EndCommand();
          }
        }

        // Remaining commands are matched by id alone: typed characters, undo and redo get special
        // handling, and everything else is forwarded.
        switch (nCmdID)
        {
          // This branch does not forward a typed character: handlers or CharTypedHandler decide
          // what goes into the text. With no input VARIANT nothing happens and 0 is returned.
          case ECMD_TYPECHAR:
            if (pvaIn != IntPtr.Zero)
            {
              myVsCommandProcessor.BeginVsCommand();
              try
              {
                object charArg = Marshal.GetObjectForNativeVariant(pvaIn);
                char symb = Convert.ToChar(charArg);

                KeyPressedEventArgs e = new KeyPressedEventArgs(myOwner, symb);
                myOwner.RaiseKeyPressedEvent(e);
                if (!e.Handled)
                {
                  myOwner.myEditorManager.CharTypedHandler(myOwner, symb);
                }
              }
              finally
              {
                myOwner.RefreshState();
                myVsCommandProcessor.EndCommand();
              }
            }
            return 0;
          // Undo and redo still run in the next filter, but are bracketed by BeginVsUndo or
          // BeginVsRedo and EndCommand, with state refreshed before EndCommand.
          case cmdidUndo:
            try
            {
              myVsCommandProcessor.BeginVsUndo();
              return DelegateCommandToNextFilter();
            }
            finally
            {
              myOwner.RefreshState();
              myVsCommandProcessor.EndCommand();
            }
          case cmdidRedo:
            try
            {
              myVsCommandProcessor.BeginVsRedo();
              return DelegateCommandToNextFilter();
            }
            finally
            {
              myOwner.RefreshState();
              myVsCommandProcessor.EndCommand();
            }
          default:
            return DelegateCommandToNextFilter();
        }
      }

      /// <summary>
      /// Status queries pass through unchanged.
      /// </summary>
      public int QueryStatus(ref Guid pguidCmdGroup, uint cCmds, OLECMD[] prgCmds, IntPtr pCmdText)
      {
        return myNextFilter.QueryStatus(ref pguidCmdGroup, cCmds, prgCmds, pCmdText);
      }

      private class MyOleCommandArgs
      {
        private Guid pguidCmdGroup;
        private uint nCmdID;
        private uint nCmdexecopt;
        private IntPtr pvaIn;
        private IntPtr pvaOut;
       
        public void Init(Guid g, uint cmd, uint cmdexecopt, IntPtr pin, IntPtr pout)
        {
          pguidCmdGroup = g; nCmdID = cmd; nCmdexecopt = cmdexecopt; pvaIn = pin; pvaOut = pout;
        }

        /// <summary>
        /// Failures of the target are logged silently and reported as 0.
        /// </summary>
        public int Exec(IOleCommandTarget target)
        {
          try
          {
            return target.Exec(ref pguidCmdGroup, nCmdID, nCmdexecopt, pvaIn, pvaOut);
          }
          catch (Exception e)
          {
            Logger.LogExceptionSilently(e);
            return 0;
          }
        }
      }
    }

    /// <summary>
    /// True while at least one EnterSilentMode has no matching LeaveSilentMode.
    /// </summary>
    private bool IsInSilentMode
    {
      get { return myRaiseEventForbidden > 0; }
    }

    private void EnterSilentMode()
    {
      myRaiseEventForbidden++;
    }

    private void LeaveSilentMode()
    {
      myRaiseEventForbidden--;
    }

    #region IVsTextViewEvents Members

    public void OnChangeCaretLine(IVsTextView pView, int iNewLine, int iOldLine)
    {
    }

    private event EventHandler myClick;

    public event EventHandler Click
    {
      [MethodImpl (MethodImplOptions.Synchronized)]
      add { myClick += value ; }
      [MethodImpl (MethodImplOptions.Synchronized)]
      remove { myClick -= value ; }
    }

    /// <summary>
    /// Recomputes both axes whichever bar changed and raises VisibleAreaChanged with the old and
    /// new area only if they differ. A throwing handler is logged and the cache is still updated.
    /// This is also where subclassing happens for views that had no window at construction.
    /// </summary>
    public void OnChangeScrollInfo(IVsTextView pView, int iBar, int iMinUnit,
        int iMaxUnits, int iVisibleUnits, int iFirstVisibleUnit)
    {
      VisibleArea visibleArea = GetVisibleArea();
      try
      {
        if (!myVisibleArea.Equals(visibleArea) && myVisibleAreaHandler != null)
          myVisibleAreaHandler(this, new VisibleAreaChangedEventArgs(myVisibleArea, visibleArea));
      }
      catch (Exception e)
      {
        Logger.LogException(e);
      }
      myVisibleArea = visibleArea;

      // subclass text window if it's not subclassed
      if (!myIsHandleAssigned && (myTextView.GetWindowHandle() != IntPtr.Zero))
      {
        SubclassWindows();
        myIsHandleAssigned = true;
      }
    }

    /// <summary>
    /// In silent mode the manager is not told, but GotFocus subscribers still are.
    /// </summary>
    public void OnSetFocus(IVsTextView pView)
    {
      if (!IsInSilentMode)
        myEditorManager.OnEditorGotFocus(this);
      if (GotFocus != null)
        GotFocus(this);
    }

    public void OnKillFocus(IVsTextView pView)
    {
      if (!IsInSilentMode)
        myEditorManager.OnEditorLostFocus(this);
    }

    public void OnSetBuffer(IVsTextView pView, IVsTextLines pBuffer)
    {
    }

    // call UpdatePaneSize(myVsEditPaneWindow.Handle) after you subclass EditPane
    private void UpdatePaneSize(IntPtr editPaneHandle)
    {
      RECT r = new RECT();
      Win32Declarations.GetClientRect(editPaneHandle, ref r);
      // Packs the client height into the high word and the width into the low word as WM_SIZE
      // expects: 800 by 600 gives (600 << 16) | 800. Sending it lets the edit pane redo its layout
      // under the current hooks, or without them after RemoveSubclassing.
      int lParam = ((r.bottom - r.top) << 16) | (r.right - r.left);
      Win32Declarations.SendMessage(editPaneHandle, (int) Win32Constants.WM_SIZE, IntPtr.Zero, (IntPtr) lParam);
    }

    /// <summary>
    /// Does nothing for non-C# files. Each window is attached only if it is not already attached
    /// and its handle exists. The text pane is the view window, the edit pane is its parent, and
    /// the vertical bar is the edit pane's child with the vertical id. The final resize lets the
    /// new hooks narrow the text pane and move the bar.
    /// </summary>
    public void SubclassWindows()
    {
      if (!IsCSharpFile)
        return;

      IntPtr textPane = myTextView.GetWindowHandle();
      if (myVsTextEditPaneWindow.Handle == IntPtr.Zero && textPane != IntPtr.Zero)
      {
        myVsTextEditPaneWindow.AssignHandle(textPane);
      }

      IntPtr editPane = GetEditPaneHandle();
      if (myVsEditPaneWindow.Handle == IntPtr.Zero && editPane != IntPtr.Zero)
      {
        myVsEditPaneWindow.AssignHandle(editPane);
      }

      IntPtr vertScrollBar = GetVerticalScrollBarHandle();
      if (myVerticalScrollBarWindow.Handle == IntPtr.Zero && vertScrollBar != IntPtr.Zero)
      {
        myVerticalScrollBarWindow.AssignHandle(vertScrollBar);
      }

      UpdatePaneSize(myVsEditPaneWindow.Handle);
    }

    /// <summary>
    /// The edit pane handle is read before ReleaseHandle resets it, so the resize can still reach
    /// the pane and restore the unhooked layout.
    /// </summary>
    public void RemoveSubclassing()
    {
      IntPtr editPane = myVsEditPaneWindow.Handle;

      myVsEditPaneWindow.ReleaseHandle();
      myVsTextEditPaneWindow.ReleaseHandle();
      myVerticalScrollBarWindow.ReleaseHandle();

      UpdatePaneSize(editPane);
    }

    #endregion

    /// <summary>
    /// Requires the document's project item to be an IProjectFile; the cast throws otherwise.
    /// </summary>
    private bool IsCSharpFile
    {
      get
      {
        IProjectFile projectFile = (IProjectFile) myDocument.ProjectItem;
        return projectFile.LanguageType == LanguageType.CSHARP;
      }
    }
    public void OnChangeProjectItemProperties()
    {
      // Remove subclassing when not editing C#
      // restore subclassing when editing C#
      if (IsCSharpFile)
      {
        SubclassWindows();
      }
      else
      {
        RemoveSubclassing();
      }
    }

    /// <summary>
    /// Disconnects view events first, then removes the command filter and the window subclassing.
    /// </summary>
    public void Dispose()
    {
      myTextViewEventsCookie.Disconnect();
      myCommandTarget.Unhook();
      RemoveSubclassing();
    }

    /// <summary>
    /// Forwards the most recently stored command to the next filter, letting an action handler run
    /// the default behaviour of the command that invoked it.
    /// </summary>
    internal void ExecuteEditorAction()
    {
      myCommandTarget.DelegateCommandToNextFilter();
    }

    #region IWindow Members

    public IntPtr Handle
    {
      get { return myTextView.GetWindowHandle(); }
    }

    /// <summary>
    /// Screen rectangle of the text view's window.
    /// </summary>
    public Rectangle Bounds
    {
      get
      {
        RECT rect = new RECT();
        Win32Declarations.GetWindowRect(myTextView.GetWindowHandle(), ref rect);
        return new Rectangle(rect.left, rect.top, rect.right - rect.left, rect.bottom - rect.top);
      }
    }

    #endregion

    /// <summary>
    /// The hidden-text client callbacks do nothing and return 0.
    /// </summary>
    public int GetMarkerCommandInfo(IVsHiddenRegion pHidReg, int iItem, string[] pbstrText, uint[] pcmdf)
    {
      return 0;
    }

    public int ExecMarkerCommand(IVsHiddenRegion pHidReg, int iItem)
    {
      return 0;
    }

    public void OnBeforeSessionEnd()
    {
    }

    public int MakeBaseSpanVisible(IVsHiddenRegion pHidReg, TextSpan[] pBaseSpan)
    {
      return 0;
    }

    public void OnHiddenRegionChange(IVsHiddenRegion pHidReg, HIDDEN_REGION_EVENT EventCode, int fBufferModifiable)
    {
    }

    public int GetTipText(IVsHiddenRegion pHidReg, string[] pbstrText)
    {
      return 0;
    }

    public event MouseEventHandlerEx MouseWheel
    {
      add { myMouseWheelHandlers.Add(value); }
      remove { myMouseWheelHandlers.Remove(value); }
    }

    public void RaiseClick()
    {
      if (myClick != null)
        myClick(this, EventArgs.Empty);
    }
    /// <summary>
    /// Highlighter creation is bracketed by silent mode, so focus changes during it do not reach
    /// the editor manager; the counter lets this nest with GetTopmostLayer.
    /// </summary>
    private void OnBeforeHighlighterCreated(object sender, EventArgs e)
    {
      EnterSilentMode();
    }

    private void OnAfterHighlighterCreated(object sender, EventArgs e)
    {
      LeaveSilentMode();
    }

    /// <summary>
    /// Silent mode covers the layer lookup, so focus events raised during it are not reported to
    /// the manager; finally keeps the counter balanced when the call throws.
    /// </summary>
    private IVsTextLayer GetTopmostLayer()
    {
      EnterSilentMode();
      try
      {
        IVsTextLayer pTopLayer;
        myLayeredTextView.GetTopmostLayer(out pTopLayer);
        return pTopLayer;
      }
      finally
      {
        LeaveSilentMode();
      }
    }
  }
}
