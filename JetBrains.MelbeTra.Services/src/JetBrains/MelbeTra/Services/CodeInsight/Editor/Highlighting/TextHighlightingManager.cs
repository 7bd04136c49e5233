/*
 * Highlights usage ranges in an editor and lets the caret step between them. The lazily created
 * singleton's Highlight builds a HighlightingHandler. The handler adds one highlighter per entry,
 * each wrapped in a right-gutter decorator, keeps them sorted and registers escape and movement
 * handlers on the editor. Escape removes the highlighters and the movement handler, then raises
 * Cancelled. UnHighlight removes the highlighters and both handlers.
 */
using System;
using System.Collections;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Editor.RangeMarkers;
using JetBrains.MelbeTra.Editor.RangeMarkers.Impl;
using JetBrains.MelbeTra.Tips;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Services.CodeInsight.Editor.Highlighting
{
  public class TextHighlightingManager
  {
    public static TextHighlightingManager Instance
    {
      get
      {
        if (myInstance == null)
        {
          myInstance = new TextHighlightingManager();
        }

        return myInstance;
      }
    }

    public HighlightingHandler Highlight(IEditor editor, HighlightingEntry[] entries)
    {
      HighlightingHandler highlightingHandler = new HighlightingHandler(editor, entries);

      return highlightingHandler;
    }

    private TextHighlightingManager()
    {}

    private static TextHighlightingManager myInstance;

    /// <summary>
    /// All highlighters added by any handler share this key.
    /// </summary>
    public static Key HIGHLIGHTERS_KEY = new Key("Highlighters");
    
    public class HighlightingHandler
    {
      private IEditor myEditor;
      private ArrayList myHighlighters = new ArrayList();

      public HighlightingHandler(IEditor editor, HighlightingEntry[] entries)
      {
        myEditor = editor;

        foreach (HighlightingEntry entry in entries)
        {
          myHighlighters.Add(
            editor.HighlightModel.AddHighlighter(
              HIGHLIGHTERS_KEY, entry.Range, 
              entry.Type == HighlightingType.Write ? HighlightInfoType.WRITE_USAGE : HighlightInfoType.USAGE, 
              new RangeHighlighterWrapper(CreateWrappedHighlighter)
              )
            );
        }

        // Movement scans this list in order and takes the first highlighter starting after the
        // caret as the next one, so this ordering decides where the caret goes.
        myHighlighters.Sort(new RangeMarkersComparer());

        EditorActionsManager.Instance.AddEscapeHandler(myEditor, new EditorEscapeHandler(EscapePressed));
        EditorActionsManager.Instance.AddMovementHandler(myEditor, new EditorMoveHandler(Movement));
      }

      public event EventHandler Cancelled;

      private IRangeHighlighter CreateWrappedHighlighter(IRangeHighlighter underlyingHighlighter)
      {
        return new RightGutterLineTextDecorator(underlyingHighlighter);
      }
      
      public void UnHighlight()
      {
        UnHighlightInternal();

        EditorActionsManager.Instance.RemoveEscapeHandler(myEditor, new EditorEscapeHandler(EscapePressed));
        EditorActionsManager.Instance.RemoveMovementHandler(myEditor, new EditorMoveHandler(Movement));
      }

      private void UnHighlightInternal()
      {
        if (myHighlighters != null)
        {
          foreach (IRangeHighlighter highlighter in myHighlighters)
          {
            myEditor.HighlightModel.RemoveHighlighter(highlighter);
          }
        }
      }

      private void EscapePressed(object sender, KeyPressedEventArgs e)
      {
        // Escape presses in other editors are ignored.
        if (myEditor == e.Editor)
        {
          UnHighlightInternal();
          EditorActionsManager.Instance.RemoveMovementHandler(myEditor, new EditorMoveHandler(Movement));

          if (Cancelled != null)
          {
            Cancelled(this, EventArgs.Empty);
          }
        }
      }

      private void Movement(object sender, EditorMoveEventArgs e)
      {
        // Feature use is recorded on every movement, even when no target is found.
        TipsManager.Instance.FeatureIsUsed("HighlightUsages.NextPrevOccurence");

        int caretOffset = myEditor.CaretModel.GetOffset();
        IRangeHighlighter next = null;
        IRangeHighlighter prev = null;

        // Invalid highlighters are skipped. With ranges 10-13, 30-40 and 50-53 and the caret at
        // 35, prev is 10-13 and next is 50-53; the range 30-40 contains the caret, so it is
        // neither.
        foreach (IRangeHighlighter highlighter in myHighlighters)
        {
          if (highlighter.IsValid)
          {
            if (highlighter.Range.StartOffset > caretOffset)
            {
              next = highlighter; break;
            } 
            else if (!highlighter.Range.Contains(caretOffset))
            {
              prev = highlighter;
            }
          }
        }

        // MovePrev jumps to prev; any other action jumps to next. If the chosen one is null, the
        // caret does not move.
        if (e.Action == EditorMoveAction.MovePrev)
        {
          next = prev; 
        }
        if (next != null)
        {
          myEditor.CaretModel.MoveToOffset(next.Range.StartOffset);
          myEditor.ScrollToCaret(ScrollType.CENTERED);
        }
      }
    }
  }

}
