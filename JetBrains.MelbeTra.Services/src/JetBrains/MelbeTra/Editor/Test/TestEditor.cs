/*
 * Lets tests run editor code without a window, and turns marked-up test files into plain text plus
 * caret offsets. TestCaretProcessor reads each input and removes the {sourceN}, {targetN}, {caret}
 * and {caretN} markers. It records each marker's offset in the stripped text, writes that text to
 * the temp directory, and pairs sources with targets once all files are read. TestEditorManager
 * caches one TestEditor per document location, and each TestEditor holds only a caret offset, a
 * selection and a document. TestDocumentManager creates one DocumentImpl per project item and
 * re-raises that document's change events.
 */
using System;
using System.IO;
using System.Text;
using JetBrains.MelbeTra.Actions;
using JetBrains.MelbeTra.CodeInsight;
using JetBrains.MelbeTra.TextControl;
using JetBrains.MelbeTra.TextControl.Markup;
using JetBrains.MelbeTra.TestFramework;
using JetBrains.MelbeTra.UI;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.TestFramework
{
  /// <summary>
  /// An offset in a processed output file; the default value has a null FileName and offset 0,
  /// which Process uses as the target of a source that has no target.
  /// </summary>
  public struct CaretPosition
  {
	private readonly string myFileName;
	private readonly int myOffset;

	public string FileName { get { return myFileName; } }

	public int Offset { get { return myOffset; } }

	public CaretPosition(string fileName, int offset)
	{
	  myFileName = fileName;
	  myOffset = offset;
	}

	public override string ToString()
	{
	  return "(" + myFileName + "," + myOffset + ")";
	}
  }

  /// <summary>
  /// Pairs the position of a {sourceN} marker with the position of the {targetN} marker that has
  /// the same N.
  /// </summary>
  public class CaretMovement
  {
	private readonly CaretPosition mySourcePosition;
	private readonly CaretPosition myTargetPosition;

	public CaretPosition SourcePosition { get { return mySourcePosition; } }

	public CaretPosition TargetPosition { get { return myTargetPosition; } }

	public CaretMovement(CaretPosition sourcePosition, CaretPosition targetPosition)
	{
	  mySourcePosition = sourcePosition;
	  myTargetPosition = targetPosition;
	}
  }
}

namespace JetBrains.MelbeTra.Editor.Test
{

  /// <summary>
  /// State builds up across Process calls because the index tables are never cleared: a marker
  /// number reused in a later file overwrites the earlier one, and a source in one file can pair
  /// with a target in another.
  /// </summary>
  public class TestCaretProcessor
  {
	CaretMovement[] myCaretMovements;
	/// <summary>
	/// Set by an unnumbered {caret}; a later one overwrites it, and it keeps its default value if
	/// no file has one.
	/// </summary>
	CaretPosition myCaretPosition;
	CaretPosition[] myCaretPositions;

	/// <summary>
	/// Copies the text one character at a time, dropping markers and recording each marker's
	/// position as the output length at that moment, which is its offset in the stripped text.
	/// Example: "ab{caret}c{source2}d{target2}" becomes "abcd", with the caret at 2, source 2 at 3
	/// and target 2 at 4.
	/// </summary>
	void ProcessTestFile(string fileName)
	{
	  string text;
	  using (StreamReader reader = new StreamReader(fileName))
		text = reader.ReadToEnd();

	  System.Text.StringBuilder sb = new System.Text.StringBuilder();
	  // GetTempFileName creates an empty file, which is deleted so that only its directory is used
	  // and the output keeps the input's own file name. Inputs that share a file name therefore
	  // share one output path.
	  string tempFileName = Path.GetTempFileName();
	  File.Delete(tempFileName);
	  tempFileName = Path.Combine(Path.GetDirectoryName(tempFileName),
		  Path.GetFileNameWithoutExtension(fileName) + Path.GetExtension(fileName));
	  for (int i = 0, length = text.Length; i < length; )
	  {
		char c = text[i++];
		// A '{' may start a marker: the letters after it are read into sb1 to tell which one.
		if (c == '{')
		{
		  StringBuilder sb1 = new StringBuilder(16);
		  for (; i < length && Char.IsLetter(text[i]); i++)
			sb1.Append(text[i]);
		  string s = sb1.ToString();
		  bool source = s == "source";
		  bool target = s == "target";
		  bool caret = s == "caret";
		  // Taken before anything more is appended, so it is the marker's offset in the output.
		  CaretPosition position = new CaretPosition(tempFileName, sb.Length);
		  // source and target must be followed by digits and then '}'; with no digits, int.Parse
		  // gets an empty string and throws.
		  if (source || target)
		  {
			sb1.Length = 0;
			for (; i < length && Char.IsDigit(text[i]); i++)
			  sb1.Append(text[i]);
			Logger.Assert(i < length && text[i] == '}');
			i++;
			int idx = int.Parse(sb1.ToString());
			if (source)
			  mySourceIndexToPosition[idx] = position;
			else if (target)
			  myTargetIndexToPosition[idx] = position;
		  }
		  else if (caret)
		  {
			// {caret} with no digits sets the single CaretPosition; {caretN} stores the position
			// under N.
			sb1.Length = 0;
			for (; i < length && Char.IsDigit(text[i]); i++)
			  sb1.Append(text[i]);
			Logger.Assert(i < length && text[i] == '}');
			i++;
			if (sb1.Length > 0)
			{
			  int idx = int.Parse(sb1.ToString());
			  myIndexToCaretPosition[idx] = position;
			}
			else
			{
			  myCaretPosition = position;
			}
		  }
		  else
		  {
			// Any other brace keeps the '{' and the letters already read, and the characters after
			// them are copied later as plain text. For example, "{foo}" passes through unchanged,
			// and a '{' followed by a non-letter is kept as is.
			sb.Append(c);
			sb.Append(sb1);
		  }
		}
		else
		{
		  sb.Append(c);
		}
	  }
	  // Written only after the whole input is scanned, replacing any file already at that path.
	  using (StreamWriter writer = new StreamWriter(tempFileName))
		writer.Write(sb.ToString());
	  // Shutdown and GetProcessedFileName rely on this entry.
	  myFileNameToProcessedFileName[fileName] = tempFileName;
	}

	System.Collections.Hashtable myFileNameToProcessedFileName = new System.Collections.Hashtable();
	System.Collections.Hashtable mySourceIndexToPosition = new System.Collections.Hashtable();
	System.Collections.Hashtable myTargetIndexToPosition = new System.Collections.Hashtable();
	System.Collections.Hashtable myIndexToCaretPosition = new System.Collections.Hashtable();

	public TestCaretProcessor()
	{
	}

	/// <summary>
	/// Deletes the output files if Shutdown was not called; after Shutdown the table is empty, so
	/// this deletes nothing.
	/// </summary>
	~TestCaretProcessor()
	{
	  Shutdown();
	}

	/// <summary>
	/// Reads every file first, so that sources and targets from all files are known before pairing.
	/// Movements follow ascending source number, and targets with no matching source are dropped.
	/// Example: sources {1,3} and targets {1,2} give 1→target 1 and 3→a default position.
	/// </summary>
	public void Process(string[] files)
	{
	  foreach (string file in files)
		ProcessTestFile(file);
	  {
		System.Collections.ArrayList list = new System.Collections.ArrayList();
		System.Collections.ArrayList list1 = new System.Collections.ArrayList(mySourceIndexToPosition.Keys);
		list1.Sort();
		foreach (int idx in list1)
		{
		  CaretPosition pos1 = (CaretPosition) mySourceIndexToPosition[idx];
		  CaretPosition pos2 = myTargetIndexToPosition[idx] == null ? new CaretPosition() : (CaretPosition) myTargetIndexToPosition[idx];
		  list.Add(new CaretMovement(pos1, pos2));
		}
		{
		  // Numbered caret positions come in Hashtable enumeration order, not sorted by number.
		  System.Collections.ArrayList list2 = new System.Collections.ArrayList(myIndexToCaretPosition.Values);
		  myCaretPositions = (CaretPosition[]) list2.ToArray(typeof (CaretPosition));
		  myCaretMovements = (CaretMovement[]) list.ToArray(typeof (CaretMovement));
		}
	  }
	}

	/// <summary>
	/// Deletes the written files and forgets their names; the marker tables and the arrays returned
	/// by the getters are kept.
	/// </summary>
	public void Shutdown()
	{
	  foreach (string file in GetProcessedFiles())
		File.Delete(file);
	  myFileNameToProcessedFileName.Clear();
	}

	public CaretMovement[] GetCaretMovements()
	{
	  return myCaretMovements;
	}

	public CaretPosition[] GetCaretPositions()
	{
	  return myCaretPositions;
	}

	public CaretPosition CaretPosition { get { return myCaretPosition; } }

	/// <summary>
	/// Returns null for a file that was not processed, since Hashtable yields null for a missing
	/// key.
	/// </summary>
	public string GetProcessedFileName(string fileName)
	{
	  return (string) myFileNameToProcessedFileName[fileName];
	}

	public string[] GetProcessedFiles()
	{
	  System.Collections.ArrayList list2 = new System.Collections.ArrayList(myFileNameToProcessedFileName.Values);
	  return (string[]) list2.ToArray(typeof (string));
	}
  }

  /// <summary>
  /// Creates documents on demand and re-raises their change events to its own subscribers, which is
  /// how listeners see edits without subscribing to each document.
  /// </summary>
  internal class TestDocumentManager : IDocumentManager
  {
	private JetBrains.MelbeTra.Editor.Impl.RangeMarkers.RangeMarkersManager myRangeMarkersManager;

	/// <summary>
	/// Forwards only DocumentChanged, not BeforeDocumentChanged, and does not add the document to
	/// the table, so GetDocument and SaveAll never see it.
	/// </summary>
	public void RegisterDocument(JetBrains.MelbeTra.Editor.Impl.DocumentImpl document)
	{
	  document.DocumentChanged += OnDocumentChanged;
	}

	public void TearDown()
	{
	  myProjectItemToDocumentManager.Clear();
	}

	/// <summary>
	/// Returns the document cached for the item, or creates one, caches it and subscribes to both
	/// of its events. The subscription is made only when the document is created, so each event is
	/// forwarded once.
	/// </summary>
	public IDocument GetDocument(JetBrains.MelbeTra.ProjectModel.IProjectItem projectItem)
	{
	  IDocument document = (IDocument) myProjectItemToDocumentManager[projectItem];
	  if (document == null)
	  {
		document = new JetBrains.MelbeTra.Editor.Impl.DocumentImpl(projectItem);
		myProjectItemToDocumentManager[projectItem] = document;
		document.BeforeDocumentChanged += OnBeforeDocumentChanged;
		document.DocumentChanged += OnDocumentChanged;
	  }
	  return document;
	}

	private JetBrains.MelbeTra.Util.WeakHashtable myProjectItemToDocumentManager = new JetBrains.MelbeTra.Util.WeakHashtable(5);

	private void OnBeforeDocumentChanged(DocumentChangeEventArgs d)
	{
	  if (BeforeDocumentChanged != null)
		BeforeDocumentChanged(d);
	}

	private void OnDocumentChanged(DocumentChangeEventArgs changeArgs)
	{
	  if (DocumentChanged != null)
		DocumentChanged(changeArgs);
	}

	public event DocumentOpenedEventHandler DocumentOpened;
	public event DocumentClosingEventHandler DocumentClosing;
	public event DocumentChangedEventHandler BeforeDocumentChanged;
	public event DocumentChangedEventHandler DocumentChanged;

	#region IDocumentManager Members

	public void DispatchPendingDocumentChangedEvents(Delegate listener)
	{
	}

	public EnsureWritableResult EnsureWritable(IDocument document)
	{
	  return EnsureWritable(new IDocument[] {document});
	}

	/// <summary>
	/// Calls SolutionBase.BeforeMadeWritable and then reports SUCCESS whatever state the files are
	/// in.
	/// </summary>
	public EnsureWritableResult EnsureWritable(IDocument[] documents)
	{
	  JetBrains.MelbeTra.ProjectModel.Impl.SolutionBase.BeforeMadeWritable(documents);
	  return EnsureWritableResult.SUCCESS;
	}

	/// <summary>
	/// Writes each changed document to its file.
	/// </summary>
	public void SaveAll()
	{
	  // Covers only documents created by GetDocument, not those passed to RegisterDocument.
	  foreach (JetBrains.MelbeTra.Editor.Impl.DocumentImpl document in myProjectItemToDocumentManager.Values)
		if (document.Dirty)
		  document.SaveAs(document.ProjectItem.Location);
	}

	#endregion

	#region IShellComponent Members

	public void OnShellStartup()
	{
	}

	public void Init()
	{
	}

	public void Dispose()
	{
	}

	#endregion
  }
}

namespace JetBrains.MelbeTra.Editor.Test
{
  /// <summary>
  /// Implements the editor interfaces without a window. It tracks a caret offset, a selection and a
  /// document, while the visual, scrolling and highlight members return empty values or null, or do
  /// nothing.
  /// </summary>
  public class TestEditor : ICaretModel, IHighlightModel, ISelectionModel, IDataProvider, IEditor, IScrollingModel, ITextControl, ITextControlWindowModel
  {
	private int myCaretOffset;
	private TextRange mySelectedRange;
	private IDocument myDocument;

	/// <summary>
	/// Subscribes to the document's changes so that the caret follows edits made to the document.
	/// </summary>
	public TestEditor(IDocument document, int caretOffset)
	{
	  myDocument = document;
	  myCaretOffset = caretOffset;
	  myDocument.DocumentChanged += MyDocument_OnDocumentChanged;
	}

	void MyDocument_OnDocumentChanged(DocumentChangeEventArgs d)
	{
	  int oldOffset = myCaretOffset;
	  // The caret shifts when the whole edit starts before it and ends at or before it. Example:
	  // caret 10, edit at 2 replacing 3 characters with 5, so 2+3<10 and the caret moves to 12. An
	  // insertion exactly at the caret leaves it in place; an edit spanning the caret moves it to
	  // the edit start.
	  if (d.StartOffset + d.OldLength <= myCaretOffset && d.StartOffset < myCaretOffset)
		myCaretOffset += d.NewLength - d.OldLength;
	  else if (d.StartOffset < myCaretOffset)
		myCaretOffset = d.StartOffset;
	  // Raised on every document change, even when the offset did not move.
	  if (CaretMoved != null)
		CaretMoved(new CaretMovedEventArgs(this, oldOffset, myCaretOffset));
	}

	#region IWindow Members

	public WindowArea GetArea(Key areaKey)
	{
	  return WindowArea.Empty;
	}

	#endregion

	#region ICaretModel Members

	public int GetOffset()
	{
	  return myCaretOffset;
	}

	public VisualPosition GetVisualPosition()
	{
	  return VisualPosition.Empty;
	}

	public DocumentCoords GetLogicalPosition()
	{
	  return DocumentCoords.Empty;
	}

	/// <summary>
	/// Sets the offset with no range check and raises no CaretMoved; MoveTo also ends here.
	/// </summary>
	public void MoveToOffset(int offset)
	{
	  myCaretOffset = offset;
	}

	public event CaretMovedEventHandler CaretMoved;

	#endregion

	#region IHighlightModel Members

	public IRangeHighlighter AddHighlighter(Key key, TextRange range, HighlightInfoType type, RangeHighlighterWrapper rangeHighlighterWrapper)
	{
	  return null;
	}

	public IRangeHighlighter AddHighlighter(TextRange range, HighlightInfoType type)
	{
	  return null;
	}

	public IRangeHighlighter AddHighlighter(IHighlightInfo info)
	{
	  return null;
	}

	public void RemoveHighlighter(IRangeHighlighter highlighter)
	{
	}

	/// <summary>
	/// One empty array returned by every highlighter query, since AddHighlighter stores nothing.
	/// </summary>
	private IRangeHighlighter[] ourEmptyHighlighters = new IRangeHighlighter[0];

	public IRangeHighlighter[] GetAllHighlighters()
	{
	  return ourEmptyHighlighters;
	}

	public IRangeHighlighter AddHighlighter(Key key, TextRange textRange, HighlightInfoType type)
	{
	  return null;
	}

	public IRangeHighlighter[] GetHighlighters(Key key)
	{
	  return ourEmptyHighlighters;
	}

	public void RemoveHighlighters(Key key)
	{
	}

	#endregion

	#region ISelectionModel Members

	public TextRange GetSelection()
	{
	  return mySelectedRange;
	}

	public void SelectText(TextRange selection)
	{
	  // Stored as given, with no SelectionChanged raised.
	  mySelectedRange = selection;
	}

	public void SelectLineAtCaret()
	{
	}

	public event SelectionChangedEventHandler SelectionChanged;

	#endregion

	#region IDataProvider Members

	/// <summary>
	/// Answers only the "editor" key, with this object; dataID must not be null, since Equals is
	/// called on it.
	/// </summary>
	public object GetData(string dataID)
	{
	  if (dataID.Equals("editor"))
		return this;
	  return null;
	}

	#endregion

	public event KeyPressedEventHandler KeyPressed;

	#region ITextControl Members

	public int Offset
	{
	  get { return myCaretOffset; }
	}

	public void MoveTo(int offset, TextControlScrollType scrollType)
	{
	  MoveToOffset(offset);
	}

	public TextRange Range
	{
	  get { return mySelectedRange; }
	}

	public void SetRange(TextRange range)
	{
	  SelectText(range);
	}

	public bool HasSelection
	{
	  // A zero-length range counts as no selection.
	  get { return mySelectedRange.Length > 0; }
	}

	public void ScrollToCaret(TextControlScrollType scrollType)
	{
	}

	public void ScrollTo(VisualPosition position, TextControlScrollType scrollType)
	{
	}

	public IMarkupModel MarkupModel
	{
	  // Fetched again from DocumentMarkupManager.Instance on each access, so it follows the
	  // current Document.
	  get { return DocumentMarkupManager.Instance.GetMarkupModel(myDocument); }
	}

	public ITextControlWindowModel WindowModel
	{
	  get { return this; }
	}

	/// <summary>
	/// The editor has no window: focusing it only tells the listeners.
	/// </summary>
	void ITextControlWindowModel.Focus()
	{
	  if (GotFocus != null)
		GotFocus(this);
	}

	public event TextControlEventHandler GotFocus;

	public VisualPosition OffsetToVisual(int offset)
	{
	  return VisualPosition.Empty;
	}

	public void Dispose()
	{
	}

	#endregion

	public IDocument Document
	{
	  get { return myDocument; }
	  // Replacing the document leaves the change handler on the previous one, so the caret keeps
	  // following that document's edits.
	  set { myDocument = value; }
	}

	public void Activate()
	{
	}

	public int GetLineHeight()
	{
	  return 0;
	}

	public ICaretModel CaretModel { get { return this; } }

	public ISelectionModel SelectionModel { get { return this; } }

	public IHighlightModel HighlightModel { get { return this; } }

	public IScrollingModel ScrollingModel { get { return this; } }

	#region IEditor Members

	public System.Drawing.Point GetScreenPositionFromOffset(int offset)
	{
	  return new System.Drawing.Point();
	}

	public System.Drawing.Point GetScreenPositionFromVisualPosition(VisualPosition visualPosition)
	{
	  return new System.Drawing.Point();
	}

	#endregion

	#region IScrollingModel Members

	public void ScrollToCaret(ScrollType scrollType)
	{
	}

	public void FillVirtualSpaceUntilCaret()
	{
	}

	public void Show()
	{
	}

	#endregion

	#region IUserDataHolder Members

	public void PutData<T>(Key<T> key, T val) where T : class
	{
	}

	public T GetData<T>(Key<T> key) where T : class
	{
	  return null;
	}

	public void PutData(Key key, object val)
	{
	}

	public object GetData(Key key)
	{
	  return null;
	}

	#endregion

	#region IEditor Members

	VisualPosition IEditor.GetVisualPosition(int offset)
	{
	  return VisualPosition.Empty;
	}

	#endregion

	#region IEditor Members

	public int GetOffsetFromVisualPosition(VisualPosition visualPos)
	{
	  // Always -1, as there is no layout to map a visual position to an offset.
	  return -1;
	}

	public DocumentCoords GetCoordsFromVisualPosition(VisualPosition visualPos)
	{
	  return DocumentCoords.Empty;
	}

	public bool IsFocused
	{
	  get { return false; }
	}

	public void SimulateCharTyped(char c)
	{
	}

	#endregion

	#region IWin32Window Members

	public IntPtr Handle
	{
	  get { return System.IntPtr.Zero; }
	}

	#endregion

	#region IWindow Members

	public System.Drawing.Rectangle Bounds
	{
	  get { return System.Drawing.Rectangle.Empty; }
	}

	#endregion

	#region IScrollingModel Members

	public VisibleArea VisibleArea
	{
	  get { return new VisibleArea(); }
	}

	#endregion

	#region IScrollingModel Members

	public TextRange GetVisibleRange()
	{
	  return new TextRange();
	}

	public void SetVerticalScrollPosition(int firstVisibleLine)
	{
	}

	public void SetHorizontalScrollPosition(int firstVisibleColumn)
	{
	}

	#endregion

	/// <summary>
	/// Events that start with a no-op handler are never null, so they can be raised without a null
	/// check.
	/// </summary>
	public event VisibleAreaChangedEventHandler VisibleAreaChanged = DummyHandler;

	private static void DummyHandler(object sender, VisibleAreaChangedEventArgs e)
	{
	}

	private static void DummyMouseHandler(object sender, MouseEventArgsEx e)
	{
	}

	private static void DummyClick(object sender, System.EventArgs e)
	{
	}

	#region IEditor Members

	public event System.EventHandler Click = DummyClick;

	public event JetBrains.MelbeTra.Editor.MouseEventHandlerEx MouseWheel = DummyMouseHandler;

	public bool IsOpened
	{
	  get { return false; }
	}

	#endregion
  }

  /// <summary>
  /// Keeps one TestEditor per document location; queries about the active editor or all editors
  /// return null or false.
  /// </summary>
  public class TestEditorManager : IEditorManager
  {
	private System.Collections.Hashtable myFileNameToEditorMap = new System.Collections.Hashtable();

	#region IShellComponent Members

	public void OnShellStartup()
	{
	}

	public void Init()
	{
	}

	public void Dispose()
	{
	}

	public void TearDown()
	{
	  myFileNameToEditorMap.Clear();
	}

	#endregion

	#region IEditorManager Members

	private EditorSettings myEditorSettings = new EditorSettings(null, null, 8, false, 2);

	public EditorSettings EditorSettings
	{
	  get { return myEditorSettings; }
	}

	public event EditorOpenedEventHandler EditorOpened;
	public event EditorClosingEventHandler EditorClosing;
	public event EditorActivatedEventHandler EditorActivated;
	public event EditorLostFocusEventHandler EditorLostFocus;

	public IEditor GetActiveEditor()
	{
	  return null;
	}

	public IEditor[] GetAllEditors()
	{
	  return null;
	}

	public IEditor[] GetEditors(IDocument document)
	{
	  return null;
	}

	public IEditor OpenEditor(string fullFileName)
	{
	  return null;
	}

	public bool IsOpenedInEditor(IDocument document)
	{
	  return false;
	}

	/// <summary>
	/// Returns the editor cached under the document's location, or creates one with the caret at 0
	/// and caches it, so two documents with the same location share an editor.
	/// </summary>
	public IEditor OpenEditor(IDocument document)
	{
	  IEditor editor = (IEditor) myFileNameToEditorMap[document.ProjectItem.Location];
	  if (editor != null)
		return editor;
	  editor = new TestEditor(document, 0);
	  myFileNameToEditorMap[document.ProjectItem.Location] = editor;
	  return editor;
	}

	public void CloseEditor(IEditor editor)
	{
	  // Looks up the entry by the editor's current document; if that document was replaced, the
	  // entry under the old location stays.
	  myFileNameToEditorMap.Remove(editor.Document.ProjectItem.Location);
	}

	#endregion

	public event KeyPressedEventHandler KeyPressed;

	public CharTypedHandler CharTypedHandler
	{
	  get { return null; }
	  set { }
	}
  }
}
