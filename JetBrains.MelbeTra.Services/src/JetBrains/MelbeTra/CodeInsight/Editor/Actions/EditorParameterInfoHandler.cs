/*
 * Drives the parameter-info popup for a call typed in an editor. It finds the call around the
 * caret and builds a ParameterInfoContext of candidate overloads and the current argument index.
 * It raises ContextChanged whenever that context is recomputed or dropped. Caret moves and
 * document edits go through an Alarm before recomputation, and a range marker on the opening
 * bracket keeps later recomputations tied to the same call. Creating a new handler cancels the
 * previous current one, and Escape or loss of editor focus clears the context unless a popup
 * window is being shown.
 */
using System;
using System.Collections;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Editor.RangeMarkers;
using JetBrains.MelbeTra.Lexing;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Impl;
using JetBrains.MelbeTra.Psi.Resolve;
using JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.Lookup;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.UI;
using JetBrains.MelbeTra.UI.PopupManager;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.CodeInsight.Editor.Actions
{
  public class EditorParameterInfoHandler : IParameterInfoHandler
  {
    private IEditor myEditor;
    private TextRange[] myParameterRanges;
    private ParameterInfoContext myContext;
    private Alarm myAlarm;
    /// <summary>
    /// Covers the single character just before BoundsRange start, which is the opening bracket's
    /// navigation offset; it is created on the first successful lookup and reused afterwards.
    /// </summary>
    private IRangeMarker myLBoundRangeMarker;
    private IOnEditorWindow myWindow;

    /// <summary>
    /// The most recently constructed handler; the next constructor call cancels it before taking
    /// its place.
    /// </summary>
    private static EditorParameterInfoHandler ourCurrentHandler = null;

    public event EventHandler ContextChanged;

    public EditorParameterInfoHandler(IEditor editor) : this (editor, -1)
    {      
    }

    /// <summary>
    /// Set by GetParameterInfoContext when the call spans more than one visual line, so the popup
    /// is placed above the call instead of below it.
    /// </summary>
    private bool myIsShownOnTop = false;
    /// <summary>
    /// Records whether the constructor attached event handlers, so Detach removes them only when
    /// they were added.
    /// </summary>
    private bool myHasSubscribed = false;
    /// <summary>
    /// True between BeforeShowWindow and AfterShowWindow; escape and focus-loss events are ignored
    /// during that span.
    /// </summary>
    private bool myIsShowingWindow = false;

    /// <summary>
    /// expectedLParenthOffset pins the call by the start offset of its opening bracket; -1 accepts
    /// whichever enclosing call contains the caret.
    /// </summary>
    public EditorParameterInfoHandler(IEditor editor, int expectedLParenthOffset)
    {
      if (ourCurrentHandler != null)
      {
        ourCurrentHandler.CancelPressed();
      }
      myEditor = editor;
      myAlarm = new Alarm();
      myContext = GetParameterInfoContext(expectedLParenthOffset);
      // A call whose candidate list is empty yields no context, and then none of the events below
      // are subscribed.
      if (myContext != null && myContext.Invocables.Length == 0)
      {
        myContext = null;
      }

      if (myContext != null)
      {
        myHasSubscribed = true;
        myEditor.CaretModel.CaretMoved += new CaretMovedEventHandler(OnCaretMoved);
        myEditor.Document.DocumentChanged +=
          new DocumentChangedEventHandler(OnDocumentChanged);
        EditorActionsManager.Instance.AddEscapeHandler(myEditor, new EditorEscapeHandler(OnEscapePressed));
        Shell.Shell.Instance.EditorManager.EditorLostFocus += new EditorLostFocusEventHandler(EditorManager_EditorLostFocus);
      }

      // Recorded even when no context was found, so the next handler still cancels this one.
      ourCurrentHandler = this;
    }

    public void Detach()
    {
      if (myHasSubscribed)
      {        
        // New delegate instances are removed here; delegate equality compares target and method,
        // so they match the ones added in the constructor.
        EditorActionsManager.Instance.RemoveEscapeHandler(myEditor, new EditorEscapeHandler(OnEscapePressed));
        myEditor.CaretModel.CaretMoved -= new CaretMovedEventHandler(OnCaretMoved);
        myEditor.Document.DocumentChanged -=
          new DocumentChangedEventHandler(OnDocumentChanged);
        Shell.Shell.Instance.EditorManager.EditorLostFocus -= new EditorLostFocusEventHandler(EditorManager_EditorLostFocus);
      }
    }

    /// <summary>
    /// Reports whether some call construct encloses the first non-whitespace token before offset,
    /// without requiring any particular bracket position.
    /// </summary>
    public static bool ActionIsAvailable(IDocument document, int offset)
    {
      IFile psiFile = PsiManager.GetInstance(document.ProjectItem.GetSolution()).GetPsiFile(document.ProjectItem);
      if (psiFile == null)
      {
        return false;
      }

      ITokenNode node = psiFile.ToTreeNode().FindTokenBefore(offset);
      while (node != null && node.GetTokenType() == CSharpTokenType.WHITE_SPACE)
      {
        node = node.GetPrevToken();
      }

      if (node == null)
      {
        return false;
      }

      if (InvocationContext.CreateInvocationContext(node) == null )
      {
        return false;
      }

      return true;
    }

    private void OnDocumentChanged(DocumentChangeEventArgs e)
    {
      // Cancelling the pending request on each edit means only the last event of a burst reaches
      // OnChange, once the 500 delay has passed.
      myAlarm.CancelAllRequests();
      myAlarm.AddRequest(new AlarmRequest(OnChange), 500);
    }

    private void OnChange()
    {      
      // Recomputes with -1; GetParameterInfoContext then takes the expected bracket from the range
      // marker, so the same call stays tracked. Listeners are notified even when the new context
      // is null.
      myContext = GetParameterInfoContext(-1);
      if (ContextChanged != null)
      {
        ContextChanged(this, EventArgs.Empty);
      }
    }
      

    private void OnCaretMoved(CaretMovedEventArgs e)
    {
      myAlarm.CancelAllRequests();
      myAlarm.AddRequest(new AlarmRequest(OnChange), 500);      
    }

    public ParameterInfoContext Context
    {
      get
      {
        if (myContext != null && myContext.Invocables.Length > 0)
        {
          // Documents are committed through the first candidate's manager before the context is
          // handed out, so PSI matches the current editor text.
          myContext.Invocables[0].GetManager().CommitAllDocuments();
        }
        return myContext;
      }
    }

    /// <summary>
    /// Maps the caret offset to a current argument index and gathers candidates. Example: with
    /// arguments ending at 3 and 7, offset 4 gives index 1 and offset 3 gives 0. Past every
    /// argument, the index is the last argument (1) when the closing bracket exists, or one beyond
    /// it (2) while the bracket is still missing. With no arguments the index is 0.
    /// </summary>
    internal static ParameterInfoContext CreateParameterContext(out TextRange[] parameterRanges, InvocationContext invocationContext, int offset)
    {
      parameterRanges = new TextRange[invocationContext.Arguments.Length];
      int currentParameter = -1;
      if (invocationContext.Arguments.Length == 0)
      {
        currentParameter = 0;
      }
      for (int i = 0; i < invocationContext.Arguments.Length; ++i)
      {
        ITreeNode arg = invocationContext.Arguments[i].ToTreeNode();
        parameterRanges[i] = arg.GetRange();
        if (currentParameter == -1 && offset <= parameterRanges[i].EndOffset)
        {
          currentParameter = i;
        }
      }
      if (currentParameter == -1)
      {
        if (invocationContext.HasRightBrace)
        {
          currentParameter = parameterRanges.Length - 1;
        }
        else
        {
          currentParameter = parameterRanges.Length;
        }
      }

      IInvocable[] invocables = invocationContext.GetInvocables();
      // No candidates means no context, even though parameterRanges has already been filled.
      if (invocables == null || invocables.Length == 0)
      {
        return null;
      }
      ParameterInfoContext result = new ParameterInfoContext(invocables, currentParameter, invocationContext.BoundsRange);
      // Candidates that cannot accept the arguments typed before the current one are removed from
      // the result.
      FilterOut(invocationContext, result);
      return result;
    }

    private ParameterInfoContext GetParameterInfoContext(int expectedLParenthOffset)
    {      
      // Once a context exists, an invalid bracket marker (its text removed) ends tracking with a
      // null context.
      if (myContext != null && !myLBoundRangeMarker.IsValid)
      {
        return null;
      }
      int offset = myEditor.CaretModel.GetOffset();
      IDocument doc = myEditor.Document;
      // Documents are committed first so the PSI tree matches the text at the caret.
      PsiManager.GetInstance(doc.ProjectItem.GetSolution()).CommitAllDocuments();

      IFile tempFile = PsiManager.GetInstance(doc.ProjectItem.GetSolution()).GetPsiFile(doc.ProjectItem);
      if (tempFile == null)
      {
        return null;
      }
      ITokenNode node = tempFile.ToTreeNode().FindTokenBefore(offset);
      int testExpectedOffset = expectedLParenthOffset;
      if (myContext != null )
      {        
          if (myLBoundRangeMarker.IsValid)
          {
            // The token under the marker supplies the bracket offset, so CreateInvocationContext
            // keeps choosing this call instead of a nested or outer one as the caret moves.
            ITokenNode lBound = tempFile.ToTreeNode().FindNodeAt(myLBoundRangeMarker.Range) as ITokenNode;
            if (lBound == null)
            {
              return null;
            }
            
            testExpectedOffset = lBound.GetRange().StartOffset;
          }                    
      }
      // Whitespace before the caret is skipped so the search starts from the last real token.
      while (node != null && node.GetTokenType() == CSharpTokenType.WHITE_SPACE)
      {
        node = node.GetPrevToken();
      }
      InvocationContext invocationContext = InvocationContext.CreateInvocationContext(node, testExpectedOffset);

      if (invocationContext == null)
      {
        return null;
      }

      // Created only once, on the first lookup that finds a call. Example: BoundsRange starting at
      // 11 gives the marker range from 10 to 11.
      if (myLBoundRangeMarker == null)
      {
        int lBoundStart = invocationContext.BoundsRange.StartOffset;        
        TextRange lBoundRange = new TextRange(lBoundStart - 1, lBoundStart);
        myLBoundRangeMarker = doc.CreateRangeMarker(lBoundRange);
      }
      ParameterInfoContext context = CreateParameterContext(out myParameterRanges, invocationContext, offset);
      if (context != null)
      {
        int startLine = myEditor.GetVisualPosition(context.Range.StartOffset).VisualLine;
        int endLine = myEditor.GetVisualPosition(context.Range.EndOffset).VisualLine;
        myIsShownOnTop = endLine > startLine;
      }
      return context;
    }

    /// <summary>
    /// The indexes are computed against context.Invocables before any FilterOut call.
    /// GetFilteredOut returns members of that same array, so each IndexOf finds its entry.
    /// </summary>
    private static void FilterOut(InvocationContext invocationContext, ParameterInfoContext context)
    {
      IInvocable[] filteredOut = invocationContext.GetFilteredOut(context.Invocables, context.Parameter);
      int[] indexes = new int[filteredOut.Length];
      ArrayList arrayList = ArrayList.Adapter(context.Invocables);
      for (int i = 0; i < filteredOut.Length; ++i)
      {
        indexes[i] = arrayList.IndexOf(filteredOut[i]);
      }
      foreach (int index in indexes)
      {
        context.FilterOut(index);
      }
    }

    static EditorParameterInfoHandler()
    {
      Shell.Shell.Instance.EditorManager.EditorLostFocus +=
        new EditorLostFocusEventHandler(OnEditorLostFocus);
    }

    private static WeakList myHandlers = new WeakList();

    /// <summary>
    /// Cancels every handler in myHandlers whose editor is the one that lost focus; the static
    /// constructor subscribes this once for the type.
    /// </summary>
    private static void OnEditorLostFocus(IEditor editor)
    {
      foreach (EditorParameterInfoHandler handler in myHandlers)
      {
        if (handler.Editor == editor)
        {
          handler.CancelPressed();
        }
      }
    }    

    public IEditor Editor
    {
      get { return myEditor; }
    }

    private void OnEscapePressed(object sender, KeyPressedEventArgs e)
    {
      // While the popup window is being shown Escape is ignored; otherwise the context is cleared
      // and listeners are told.
      if (myIsShowingWindow)
      {
        return;
      }

      myContext = null;
      if (ContextChanged != null)
      {
        ContextChanged(this, EventArgs.Empty);
      }
    }

    private void CancelPressed()
    {
      myContext = null;
      if (ContextChanged != null)
      {
        ContextChanged(this, EventArgs.Empty);
      }
    }
      

    public HideFlags HideFlags
    {
      get
      {
        // Only Escape is reported as a hide trigger for this handler.
        return HideFlags.EscapePressed;
      }
    }

    public IPositionProvider PositionProvider
    {
      get
      {        
        if (myEditor == null || myContext == null)
        {
          return null;
        }
        // Anchored at the start of the call's bounds, and above the call when it spans several
        // visual lines.
        return new ParameterInfoPositionProvider(myEditor as IEditor, myContext.Range.StartOffset,
          myIsShownOnTop ? RelativeEditorPosition.Top : RelativeEditorPosition.Bottom);        
      }
    }

    public void BeforeShowWindow()
    {
      myIsShowingWindow = true;
    }

    public void AfterShowWindow(IWindow window)
    {
      myIsShowingWindow = false;
    }

    private void EditorManager_EditorLostFocus(IEditor editor)
    {
      // Focus moving to the parameter window or to a lookup window does not cancel; only focus
      // loss of this handler's own editor does.
      if (myIsShowingWindow || LookupWindowManager.Instance.IsWindowShowing)
      {
        return;
      }

      if (editor == myEditor)
      {
        CancelPressed();
      }
    }

    public bool AdjustWindowLocation
    {
      get
      {
        return true;
      }
    }
  }
}
