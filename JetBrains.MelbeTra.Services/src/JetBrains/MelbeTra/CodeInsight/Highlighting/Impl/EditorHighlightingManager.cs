/*
 * Tracks, for one editor, which parts of its document need highlighting again, and keeps the
 * editor's current highlighters in ArrayLists stored as document data under each Key. Changes come
 * in through OnPsiChange or FullRehighlightingRequired and are first kept in the pending "_pre"
 * fields. StartHighlighting commits all documents, moves the pending state into the active fields,
 * and creates a HighlightingController when anything is outstanding. The other methods collect,
 * remove or look up highlighters in those lists, and ErrorEnumeration walks the ErrorKeys lists
 * one after another. The rehighlighting state is read and written while holding the lock on
 * myRangesToRehighlight.
 */
using System.Collections;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Editor.RangeMarkers;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl
{
  internal class EditorHighlightingManager
  {
    public static readonly Key[] AllKeys;
    public static readonly Key[] ErrorKeys;

    private readonly HighlightingManager myManager;
    private readonly IEditor myEditor;
    /// <summary>
    /// Pending request to highlight everything; StartHighlighting folds it into myRehighlightAll
    /// and then resets it.
    /// </summary>
    private bool myRangesToRehighlight_All_pre = true;
    /// <summary>
    /// Range markers recorded by OnPsiChange that StartHighlighting has not yet moved into
    /// myRangesToRehighlight.
    /// </summary>
    private HashSet myRangesToRehighlight_pre = new HashSet();
    /// <summary>
    /// Starts true, so the first pass after construction covers the whole document.
    /// </summary>
    private bool myRehighlightAll = true;
    private HashSet myRangesToRehighlight = new HashSet();
    private bool myHighlightingInProgress;

    public EditorHighlightingManager(HighlightingManager manager, IEditor editor)
    {
      Logger.Assert(editor != null);
      Logger.Assert(HighlightingManager.IsHighlightingSupported(editor.Document.ProjectItem));
      myManager = manager;
      myEditor = editor;
    }

    
    internal HighlightingManager Manager => myManager;

    internal IEditor Editor => myEditor;

    /// <summary>
    /// A null declaration means the change cannot be tied to one member, so a full rehighlight is
    /// requested instead. A range marker is stored rather than a fixed range, so the range can
    /// follow later edits.
    /// </summary>
    internal void OnPsiChange(ITypeMemberDeclaration declaration)
    {
      lock (myRangesToRehighlight)
      {
        if (declaration != null)
        {
          var marker = myEditor.Document.CreateRangeMarker(declaration.ToTreeNode().GetRange());
          myRangesToRehighlight_pre.Add(marker);
        }
        else
        {
          FullRehighlightingRequired = true;
        }
      }
    }

    /// <summary>
    /// The pending fields are checked as well, so a member edited after a pass started still counts
    /// as dirty. A marker matches only if its range is exactly equal to the member's range; an
    /// overlapping range does not match.
    /// </summary>
    public bool TypeMemberRehighlightingRequired(ITypeMemberDeclaration declaration)
    {
      lock (myRangesToRehighlight)
      {
        if (myRehighlightAll || myRangesToRehighlight_All_pre)
          return true;

        var range = declaration.ToTreeNode().GetRange();

        foreach (IRangeMarker marker in myRangesToRehighlight)
        {
          var markerRange = marker.Range;
          if (markerRange.Equals(range))
            return true;
        }

        foreach (IRangeMarker marker in myRangesToRehighlight_pre)
        {
          var markerRange = marker.Range;
          if (markerRange.Equals(range))
            return true;
        }
        return false;
      }
    }

    /// <summary>
    /// Setting true only marks a pending full pass and drops all ranges, which that pass covers;
    /// myRehighlightAll changes at the next StartHighlighting. Setting false clears the active flag
    /// and active ranges but keeps pending ones, so changes made during a pass are not lost.
    /// </summary>
    public bool FullRehighlightingRequired
    {
      get => myRehighlightAll;
      set
      {
        lock (myRangesToRehighlight)
        {
          if (value)
          {
            myRangesToRehighlight_All_pre = true;
            myRangesToRehighlight.Clear();
            myRangesToRehighlight_pre.Clear();
          }
          else
          {
            myRehighlightAll = false;
            myRangesToRehighlight.Clear();
          }
        }
      }
    }

    
    public bool HighlightingInProgress => myHighlightingInProgress;

    public bool IsUpToDate
    {
      get
      {
        lock (myRangesToRehighlight)
        {
          return !myRehighlightAll && !myRangesToRehighlight_All_pre && myRangesToRehighlight.IsEmpty &&
                 myRangesToRehighlight_pre.IsEmpty && !myHighlightingInProgress;
        }
      }
    }

    public void OnFinishHighlighting()
    {
      myHighlightingInProgress = false;
    }

    public void OnStartHighlighting()
    {
    }

    /// <summary>
    /// Kept highlighters are compacted in place. Example: for [a, b, c] with b to remove, a stays
    /// at 0, b is removed from the highlight model, c moves to index 1, and j ends at 2.
    /// </summary>
    public void RemoveHighlighters(Key key, HashSet highlightersToRemove)
    {
      var list = (ArrayList)myEditor.Document.GetData(key);
      if (list != null)
      {
        var j = 0;
        for (var i = 0; i < list.Count; ++i)
        {
          var result = (IRangeHighlighter)list[i];
          if (highlightersToRemove.Contains(result))
            myEditor.HighlightModel.RemoveHighlighter(result);
          else
          {
            if (j != i)
              list[j] = result;
            ++j;
          }
        }
        // Cuts the tail left over after compaction, so the list holds only the j kept entries.
        while (j < list.Count)
          list.RemoveAt(list.Count - 1);
      }
    }

    /// <summary>
    /// Element ranges are computed once. A highlighter of non-zero length is collected if any
    /// element range contains it.
    /// </summary>
    public void CollectCurrentHighlighting(ArrayList list, Key key, IElement[] elements)
    {
      var ranges = new TextRange[elements.Length];
      for (var i = 0; i < elements.Length; i++)
        ranges[i] = elements[i].ToTreeNode().GetRange();
      var listHighlighter = (ArrayList)myEditor.Document.GetData(key);
      if (listHighlighter != null)
      {
        var i = 0;
        while (i < listHighlighter.Count)
        {
          var contains = false;
          var result = (IRangeHighlighter)listHighlighter[i];
          var resultRange = result.Range;
          if (resultRange.Length > 0)
          {
            foreach (var range in ranges)
              if (range.Contains(resultRange))
              {
                contains = true;
                break;
              }
          }
          else
            contains = true;
          // We should handle zero-length ranges as contained, so that highlighters are transferred correctly in reparsing

          if (contains)
          {
            list.Add(result);
            ++i;
          }
          else
            ++i;
        }
      }
    }

    /// <summary>
    /// Clears the fixed keys and each daemon stage's key. Setting the data to null means later
    /// lookups find no list for that key.
    /// </summary>
    public void RemoveCurrentHighlighting()
    {
      var keys = new ArrayList(AllKeys);
      foreach (Daemon.IDaemonStage stage in Daemon.Impl.DaemonStageManager.Instance.Stages)
        keys.Add(stage.Key);
      foreach (Key key in keys)
      {
        var list = (ArrayList)myEditor.Document.GetData(key);
        if (list != null)
          foreach (IRangeHighlighter highlighter in list)
            myEditor.HighlightModel.RemoveHighlighter(highlighter);
        myEditor.Document.PutData(key, null);
      }
    }

    public void CollectCurrentHighlighting(ArrayList list, Key key)
    {
      var t = (ArrayList)myEditor.Document.GetData(key);
      if (t != null)
        list.AddRange(t);
    }

    /// <summary>
    /// Does nothing while the manager is busy or write access is allowed. Documents are committed
    /// before the state moves, so the pass sees the committed PSI.
    /// </summary>
    public void StartHighlighting()
    {
      if (myManager.WorkInProgress || JetBrains.MelbeTra.Shell.Shell.Instance.IsWriteAccessAllowed)
        return;

      lock (myRangesToRehighlight)
      {
        PsiManager.GetInstance(((IProjectModelElement)myEditor.Document.ProjectItem).GetSolution()).CommitAllDocuments();

        // A pending full request becomes active here; an already active one stays set.
        myRehighlightAll = myRehighlightAll || myRangesToRehighlight_All_pre;
        myRangesToRehighlight_All_pre = false;

        foreach (IRangeMarker marker in myRangesToRehighlight_pre)
          myRangesToRehighlight.Add(marker);
        myRangesToRehighlight_pre.Clear();
      }

      // Tested after the merge and outside the lock; any active or pending work, or a pass still
      // marked in progress, starts a controller.
      if (!IsUpToDate)
      {
        myHighlightingInProgress = true;

        new HighlightingController(this);
      }
    }

    /// <summary>
    /// Returns the first valid highlighter whose range contains the offset, searching the lists in
    /// ErrorKeys order.
    /// </summary>
    internal IRangeHighlighter GetErrorHighlighterByOffset(int offset)
    {
      foreach (var key in ErrorKeys)
      {
        var list = (ArrayList)myEditor.Document.GetData(key);
        if (list != null)
          foreach (IRangeHighlighter highlighter in list)
            if ((highlighter.IsValid) && (highlighter.Range.Contains(offset)))
              return highlighter;
      }
      return null;
    }

    static EditorHighlightingManager()
    {
      AllKeys = new Key[]
      {
        GlobalIdentifierHighlighter.KEY,
        TypeMemberIdentifierHighlighter.KEY,
        TypeMemberErrorStage.KEY,
        GlobalErrorStage.KEY,
        UnusedVariablesStage.KEY
      };
      // Every entry here is also in AllKeys. Its order sets the search order of
      // GetErrorHighlighterByOffset and the enumeration order.
      ErrorKeys = new Key[]
      {
        TypeMemberErrorStage.KEY,
        GlobalErrorStage.KEY,
        UnusedVariablesStage.KEY
      };
    }
  }

  internal class ErrorEnumeration : IEnumerable
  {
    private readonly IEditor myEditor;

    public ErrorEnumeration(IEditor editor)
    {
      myEditor = editor;
    }

    public IEnumerator GetEnumerator()
    {
      return new ErrorEnumerator(myEditor);
    }

    /// <summary>
    /// True when every error list is absent or empty.
    /// </summary>
    public bool IsEmpty
    {
      get
      {
        foreach (var key in EditorHighlightingManager.ErrorKeys)
        {
          var list = (ArrayList)myEditor.Document.GetData(key);
          if (list is { Count: > 0 })
            return false;
        }
        return true;
      }
    }
  }

  /// <summary>
  /// myI indexes the error lists and myJ the entry within the current list. The lists are fetched
  /// once, at construction.
  /// </summary>
  internal class ErrorEnumerator : IEnumerator
  {
    private readonly ArrayList[] myErrorLists;
    private int myI;
    private int myJ;

    internal ErrorEnumerator(IEditor editor)
    {
      myErrorLists = new ArrayList[EditorHighlightingManager.ErrorKeys.Length];
      for (var i = 0; i < myErrorLists.Length; i++)
        myErrorLists[i] = (ArrayList)editor.Document.GetData(EditorHighlightingManager.ErrorKeys[i]);
      Reset();
    }

    /// <summary>
    /// Example: lists [null, [x, y], []]. The first call finds list 0 null, skips to list 1 and
    /// sets myJ to 0, giving x. The next call has myJ 1 &lt; 2, giving y. The third call passes the
    /// empty list and returns false.
    /// </summary>
    public bool MoveNext()
    {
      myJ++;
      if (myErrorLists[myI] != null && myJ < myErrorLists[myI].Count)
      {
        return true;
      }
      do
      {
        myI++;
      }
      while (myI < myErrorLists.Length && (myErrorLists[myI] == null || myErrorLists[myI].Count == 0));
      myJ = 0;
      return myI < myErrorLists.Length;
    }

    public object Current
    {
      get
      {
        // Returns null before the first MoveNext and after the end is reached.
        if (myJ < 0 || myI >= myErrorLists.Length)
          return null;
        return (IRangeHighlighter)myErrorLists[myI][myJ];
      }
    }

    public void Reset()
    {
      myI = 0;
      myJ = -1;
    }
  }
}
