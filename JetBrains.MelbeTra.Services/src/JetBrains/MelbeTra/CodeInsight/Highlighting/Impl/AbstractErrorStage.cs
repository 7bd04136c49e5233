/*
 * Collects syntax errors, resolve problems and gutter marks while an element tree is walked, then
 * filters them and hands them to the highlighter under the stage's Key. ProcessElement clears two
 * per-run lists and runs the base traversal. The traversal calls VisitElement, which records
 * error-element ranges and delegates resolve checks, and AddError, AddIconOnGutter and
 * HighlightRangeWithText append to the lists. Afterwards gutter marks are passed on as they are,
 * while the other infos are sorted and pruned where ranges coincide or nest. Warning options come
 * from settings cached once in a static field.
 */
using System;
using System.Collections;

using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Util;
using Key = JetBrains.MelbeTra.Util.Key;

using JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error;

using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl {
  public abstract class AbstractErrorStage : AbstractStage {
    /// <summary>
    /// Static switch shared by every stage; when false, VisitElement skips error elements but still
    /// runs resolve checks.
    /// </summary>
    public static bool HighlightErrorElements = true;
    protected ResolveProblemHighlighter myResolveProblemHighlighter;

    public abstract Key Key { get; }

    private ArrayList myInfos = new ArrayList();
    // Infos for gutter marks
    private ArrayList myIconsOnGutter = new ArrayList();

    /// <summary>
    /// Fetched on first use and then kept for all instances, so a settings object replaced later in
    /// the manager isn't re-read.
    /// </summary>
    private static HighlightingSettings ourSettings = null;
    private static HighlightingSettings Settings {
      get {
        if (ourSettings == null)
          ourSettings = HighlightingSettingsManager.Instance.Settings;
        return ourSettings;
      }
    }


    //======= Constructors ======
    public AbstractErrorStage(IHighlighter highlighter) : base(highlighter) {
      myResolveProblemHighlighter = new ResolveProblemHighlighter(this);
    }

    //======= Helper Methods =======
    // not resolved error

    public static bool IsNotResolvedError(IHighlightInfo highlightInfo) {
      return highlightInfo.Type == HighlightInfoType.ERROR;
    }

    // error
    public static bool IsError(IHighlightInfo highlightInfo, bool useOptions) {
      IError error = highlightInfo as IError;
      if (error == null) return false;
      HighlightInfoType type = error.Type;
      bool isError = (type == HighlightInfoType.ERROR_UNDERLINED || type == HighlightInfoType.ERROR);
      if (isError || !useOptions) return isError;
      return Settings.GetWariningOption(error.WarningKind) == WarningHighlightingType.AS_ERROR;
    }

    // warning
    public static bool IsWarning(IError error, bool useOptions) {
      HighlightInfoType type = error.Type;
      bool isWarning = (type == HighlightInfoType.WARNING ||
        type == HighlightInfoType.DEADCODE ||
        type == HighlightInfoType.STRICT_WARNING);
      if (!isWarning || !useOptions) return isWarning;

      return Settings.GetWariningOption(error.WarningKind) == WarningHighlightingType.AS_WARNING;
    }

    private bool IsDeadCode(IHighlightInfo highlightInfo) {
      IError error = highlightInfo as IError;
      if (error == null) return false;
      return error.Type == HighlightInfoType.DEADCODE;
    }

    //======= Public Methods ======
    public override void ProcessElement(IElement element) {
      // Cleared per call so infos from an earlier element aren't added again.
      myInfos.Clear();
      myIconsOnGutter.Clear();
      base.ProcessElement(element);

      // Gutter marks go straight to the highlighter, without sorting or pruning.
      if (myIconsOnGutter.Count > 0)
        foreach (IHighlightInfo iconInfo in myIconsOnGutter) {
          myHighlighter.AddHighlightInfo(Key, iconInfo);
        }

      if (myInfos.Count == 0) return;

      // Pruning below compares only adjacent entries, so only overlaps that this order puts side
      // by side are reduced.
      myInfos.Sort(new HighlightInfoComparer());

      // remove duplicates
      for (int i = 1; i < myInfos.Count; ) {
        IHighlightInfo prev = (IHighlightInfo)myInfos[i - 1];
        IHighlightInfo cur = (IHighlightInfo)myInfos[i];
        // Equal ranges: an ERROR-type info beats any other, then an error by options beats a
        // non-error; otherwise cur is dropped, unless prev is dead code and cur isn't, in which
        // case prev goes.
        if (prev.OriginalRange.Equals(cur.OriginalRange))
          if (IsNotResolvedError(prev) && ! IsNotResolvedError(cur))
            myInfos.RemoveAt(i);
          else if (! IsNotResolvedError(prev) && IsNotResolvedError(cur))
            myInfos.RemoveAt(i - 1);
          else if (IsError(prev, true) && ! IsError(cur, true))
            myInfos.RemoveAt(i);
          else if (! IsError(prev, true) && IsError(cur, true))
            myInfos.RemoveAt(i - 1);
          else if (! IsDeadCode(prev) || IsDeadCode(cur))
            myInfos.RemoveAt(i);
          else if (IsDeadCode(prev) || ! IsDeadCode(cur))
            myInfos.RemoveAt(i - 1);
          else
            i++;
        else if (prev.OriginalRange.Contains(cur.OriginalRange))
          if (IsDeadCode(prev))
            if (IsDeadCode(cur))
              myInfos.RemoveAt(i);
            else
              i++;
          else if (IsError(prev, true) && ! IsError(cur, true))
            myInfos.RemoveAt(i);
          else if (! IsDeadCode(prev) && IsDeadCode(cur))
            myInfos.RemoveAt(i);
          else
            myInfos.RemoveAt(i - 1);
        else
          i++;
      }

      // re add
      foreach (IHighlightInfo info in myInfos)
        myHighlighter.AddHighlightInfo(Key, info);
    }

    //======= Visitors' Methods ====

    //general
    private TreeNodeActionType IsTokenNode(ITreeNode node) {
      return node is ITokenNode ? TreeNodeActionType.ACCEPT : TreeNodeActionType.CONTINUE;
    }
    public override void VisitElement(IElement element){
      if(HighlightErrorElements) {
        IErrorElementNode errorElementNode = element.ToTreeNode() as IErrorElementNode;
        if(errorElementNode != null)
        {
          TextRange range = errorElementNode.GetRange();
          // A zero-length range is widened by one char after it, and by one before when a
          // non-whitespace token follows on the same line. Example: empty at 5 becomes [4,6), or
          // [5,6) if a line break or no token follows.
          if(range.Length == 0)
          {
            int startOffset = range.StartOffset;
            int endOffet = range.EndOffset + 1;
            
            ITokenNode nextToken = (ITokenNode)
              errorElementNode.FindNextNode(
              new TreeNodePredicate(IsTokenNode));
            // Skips same-line whitespace; stops at a newline whitespace token, another token or
            // null.
            while (nextToken is IWhitespaceNode && !((IWhitespaceNode) nextToken).IsNewLine)
              nextToken = nextToken.GetNextToken();
            
            if (nextToken != null && !(nextToken is IWhitespaceNode))
              startOffset --;
            
            range = new TextRange(startOffset, endOffet);
          }
          AddError(new SyntaxError(errorElementNode.ErrorDescription, range));
        }
      }
      // Resolve checks run for each visited element whatever HighlightErrorElements says.
      myResolveProblemHighlighter.CheckForResolveProblems(element);
    }

    // adding something


    public void AddError(IError error) {
      // DONT_SHOW hides any kind. Warnings by type alone are also kept only where the checker
      // allows warnings in their range; the cast throws if myHighlighter isn't an
      // AbstractHighlighter.
      WarningHighlightingType type = Settings.GetWariningOption(error.WarningKind);
      if (type != WarningHighlightingType.DONT_SHOW)
        if (! IsWarning(error, false) || ((AbstractHighlighter) myHighlighter).Checker.HighlightWarningInRange(error.OriginalRange))
          myInfos.Add(error);
    }

    /// <summary>
    /// Marks of type NONE are ignored.
    /// </summary>
    public void AddIconOnGutter(IError mark) {
      if (mark.Type != HighlightInfoType.NONE)
        myIconsOnGutter.Add(mark);
    }

    /// <summary>
    /// Bypasses the settings and range filters of AddError but is still pruned; the created info is
    /// returned to the caller.
    /// </summary>
    public IHighlightInfo HighlightRangeWithText(TextRange range, HighlightInfoType type, string text) {
      IHighlightInfo info = new HighlightInfo(range, type, text, text);
      myInfos.Add(info);
      return info;
    }
  }
}
