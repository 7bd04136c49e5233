/*
 * Keeps every occurrence of one template field in the editor document as a list of range markers.
 * One of them, picked by the field's InitialRange, is the driver the user types into, and the rest
 * mirror it. The owning TemplateResult calls Initialize, Evaluate and QuickEvaluate to fill the
 * ranges from a placeholder or from the field's expression, Activate to put the caret on the
 * driver, and Update after each edit to copy the driver's text into the other ranges. Writes in
 * Initialize, QuickEvaluate and Update are wrapped in IsUpdating, a flag kept on the
 * TemplateResult, so its document handlers do not react to them. Before text is copied into a
 * range, EscapeString lexes the document as C# and escapes the text when the range lies inside one
 * literal token.
 */
using System;
using System.Collections;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Editor.RangeMarkers;
using JetBrains.MelbeTra.CodeInsight.Editor.Actions.CodeCompletion;
using JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.Lookup;
using JetBrains.MelbeTra.UI;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.LiveTemplates
{
  public class Hotspot : TemplateResult.HotspotBase
  {
    /// <summary>
    /// Compared with the lexer's token type in EscapeString to decide whether a range sits inside a
    /// literal that needs escaping.
    /// </summary>
    private const short StringLiteralTokenType = 11;

    /// <summary>
    /// IRangeMarker objects in the order they were added; the driver is the one at index
    /// myField.InitialRange.
    /// </summary>
    private ArrayList myRangeMarkers = new ArrayList();
    private TemplateField myField;
    private ITemplateContext myTemplateContext;
    /// <summary>
    /// Read by TemplateResult: on the first GoToNextHotspot pass a hotspot with this set is not
    /// evaluated, and CurrentLookupItems keeps a one-item list for it.
    /// </summary>
    private bool myKeepExistingText = false;

    private IRangeMarker DriverRangeMarker
    {
      get
      {
        // A negative InitialRange means the field has no driver, so the getter yields null.
        // Activate and Update then do nothing, IsRelated answers false and CurrentValue falls back
        // to the field name.
        int markerIndex = myField.InitialRange;

        if (markerIndex >= 0)
        {
          return ((IRangeMarker) myRangeMarkers[markerIndex]);
        }
        else
          return null;
      }
    }

    public bool KeepExistingText
    {
      get
      {
        return myKeepExistingText;
      }
      set
      {
        myKeepExistingText = value;
      }
    }

    public Hotspot(TemplateField field, TextRange[] ranges, ITemplateContext templateContext, TemplateResult templateResult)
      : this(field, templateContext, templateResult)
    {
      for (int i = 0; i < ranges.Length; i++)
      {
        AddRange(ranges[i]);
      }
    }

    public Hotspot(TemplateField field, TextRange range, ITemplateContext templateContext, TemplateResult templateResult)
      : this(field, templateContext, templateResult)
    {
      AddRange(range);
    }

    /// <summary>
    /// The other two constructors chain here before adding their ranges; templateResult goes to the
    /// base so IsUpdating reaches that result's flag.
    /// </summary>
    public Hotspot(TemplateField field, ITemplateContext templateContext, TemplateResult templateResult)
      : base(templateResult)
    {
      myField = field;
      myTemplateContext = templateContext;
    }

    /// <summary>
    /// New markers are greedy on both sides, the same state UnFreeze restores and Freeze clears.
    /// </summary>
    public void AddRange(TextRange range)
    {
      IRangeMarker rangeMarker = myTemplateContext.Editor.Document.CreateRangeMarker(range);
      rangeMarker.IsGreedyToLeft = true;
      rangeMarker.IsGreedyToRight = true;
      myRangeMarkers.Add(rangeMarker);
    }

    public void Freeze()
    {
      foreach (IRangeMarker rangeMarker in myRangeMarkers)
      {
        rangeMarker.IsGreedyToLeft = false;
        rangeMarker.IsGreedyToRight = false;
      }
    }

    public void UnFreeze()
    {
      foreach (IRangeMarker rangeMarker in myRangeMarkers)
      {
        rangeMarker.IsGreedyToLeft = true;
        rangeMarker.IsGreedyToRight = true;
      }
    }

    /// <summary>
    /// Writes the macro's PlaceholderValue into every range, or "a" when the expression is not a
    /// macro call. The loop returns at the first invalid marker, so later ranges keep their text.
    /// </summary>
    public void Initialize()
    {
      string placeholderValue = "a";
      if (myField.Expression is MacroCallExpression)
      {
        MacroCallExpression macroExpression = (MacroCallExpression)myField.Expression;
        placeholderValue = macroExpression.Macro.PlaceholderValue;
      }
      foreach (IRangeMarker rangeMarker in myRangeMarkers)
      {
        if (!rangeMarker.IsValid)
        {
          return;
        }
        IsUpdating = true;
        rangeMarker.Document.ReplaceText(rangeMarker.Range, placeholderValue);
        IsUpdating = false;
      }
    }

    /// <summary>
    /// Fills the ranges in one of three ways: with the field name when there is no expression, by
    /// completing the first lookup item into each range when the expression yields items, and
    /// otherwise with the expression's quick result. Each loop returns at the first invalid marker.
    /// </summary>
    public void Evaluate()
    {
      ITemplateExpression expression = myField.Expression;
      if (expression == null)
      {
        foreach (IRangeMarker rangeMarker in myRangeMarkers)
        {
          if (!rangeMarker.IsValid)
          {
            return;
          }
          myTemplateContext.Editor.Document.ReplaceText(rangeMarker.Range, myField.Name);
        }
      }
      else
      {
        // LookupItems evaluates the expression anew on each read; with three items, only the first
        // is completed into the ranges.
        IList list = LookupItems.Items;
        if (list != null && list.Count > 0)
        {
          ILookupItem lookupItem = (ILookupItem) list[0];
          foreach (IRangeMarker rangeMarker in myRangeMarkers)
          {
            if (!rangeMarker.IsValid)
            {
              return;
            }
            lookupItem.Complete(myTemplateContext.Editor, rangeMarker.Range, CompletionType.Replace, "");
            string s = myTemplateContext.Editor.Document.GetText();
            s = "" + s;
          }
        }
        else
        {
          // A null quick result becomes an empty string, so the ranges are emptied.
          String s = expression.EvaluateQuickResult(CreateExpressionContext());
          if (s == null)
          {
            s = "";
          }
          foreach (IRangeMarker rangeMarker in myRangeMarkers)
          {
            if (!rangeMarker.IsValid)
            {
              return;
            }
            myTemplateContext.Editor.Document.ReplaceText(rangeMarker.Range, s);
          }
        }
      }
    }

    /// <summary>
    /// Unlike Evaluate, a missing expression or a null result leaves the ranges as they are, and
    /// the result is escaped separately for each range.
    /// </summary>
    public void QuickEvaluate()
    {
      string s = myField.Expression == null ? null : myField.Expression.EvaluateQuickResult(CreateExpressionContext());
      if (s != null)
      {
        foreach (IRangeMarker rangeMarker in myRangeMarkers)
        {
          if (!rangeMarker.IsValid)
          {
            return;
          }
          IsUpdating = true;
          string escaped = EscapeString(s, rangeMarker.Document, rangeMarker.Range);
          rangeMarker.Document.ReplaceText(rangeMarker.Range, escaped);
          IsUpdating = false;
        }
      }
    }

    /// <summary>
    /// Anchors the context at the start of the first marker, not the driver, and asserts that at
    /// least one marker exists.
    /// </summary>
    private IExpressionContext CreateExpressionContext()
    {
      Logger.Assert(myRangeMarkers.Count > 0);
      TextRange textRange = ((IRangeMarker) myRangeMarkers[0]).Range;
      return new ExpressionContext(myTemplateContext, textRange.StartOffset, myTemplateResult);
    }

    /// <summary>
    /// Selecting the driver's whole range lets the user's next keystroke replace its text.
    /// </summary>
    public void Activate()
    {
      if (DriverRangeMarker != null && DriverRangeMarker.IsValid)
      {
        myTemplateResult.Context.Editor.CaretModel.MoveToOffset(DriverRangeMarker.Range.StartOffset);
        myTemplateResult.Context.Editor.SelectionModel.SelectText(DriverRangeMarker.Range);
      }
    }

    /// <summary>
    /// Treats a change as related when the replaced span, from StartOffset over OldLength
    /// characters, lies inside the driver. With a driver of 10 to 15, replacing two characters at
    /// 12 gives 12 to 14, which is related; an edit at 20 is not.
    /// </summary>
    public bool IsRelated(DocumentChangeEventArgs args)
    {
      if (DriverRangeMarker == null)
      {
        return false;
      }
      TextRange range = new TextRange(args.StartOffset, args.StartOffset + args.OldLength);
      if (!range.ContainedIn(DriverRangeMarker.Range))
      {
        return false;
      }
      return true;
    }

    /// <summary>
    /// Each linked copy gets the driver's text escaped once for its own place, so text typed into
    /// the driver is escaped where it lands inside a string literal.
    /// </summary>
    public void Update(DocumentChangeEventArgs args)
    {
      if (DriverRangeMarker == null || !DriverRangeMarker.IsValid)
      {
        return;
      }
      // The driver text is read once and reused for every linked range.
      string s = args.Document.GetText(DriverRangeMarker.Range);
      foreach (IRangeMarker rangeMarker in myRangeMarkers)
      {
        // The driver is skipped so its own text is not overwritten, and invalid markers are passed
        // over rather than ending the loop.
        if (rangeMarker != DriverRangeMarker && rangeMarker.IsValid)
        {
          IsUpdating = true;
          string escaped = EscapeString(s, rangeMarker.Document, rangeMarker.Range);
          rangeMarker.Document.ReplaceText(rangeMarker.Range, escaped);
          IsUpdating = false;
        }
      }
    }

    /// <summary>
    /// Null when the field has no expression; otherwise a fresh evaluation in a context anchored at
    /// the first marker.
    /// </summary>
    public LookupItems LookupItems
    {
      get
      {
        ITemplateExpression expression = myField.Expression;
        if (expression == null)
        {
          return null;
        }
        LookupItems result = expression.GetLookupItems(CreateExpressionContext());
        if (result != null)
        {
          IList list = result.Items;
          if (list != null)
            foreach (ILookupItem item in list)
            {
              LookupItemBase l = item as LookupItemBase;
              if (l != null)
              {
                // Both ranges of each LookupItemBase item are reset to new TextRange(0); Evaluate
                // passes the marker's range to Complete explicitly.
                l.InsertRange = new TextRange(0);
                l.ReplaceRange = new TextRange(0);
              }
            }
        }
        return result;
      }
    }

    public TemplateField Field
    {
      get
      {
        return myField;
      }
    }

    public IRangeMarker RangeMarker
    {
      get
      {
        return DriverRangeMarker;
      }
    }

    /// <summary>
    /// The driver's current text, or the field name when there is no valid driver;
    /// TemplateResult.GetVariableResult returns this.
    /// </summary>
    public string CurrentValue
    {
      get
      {
        if (DriverRangeMarker == null || !DriverRangeMarker.IsValid)
        {
          return myField.Name;
        }
        else
          return DriverRangeMarker.Document.GetText(DriverRangeMarker.Range);
      }
    }

    /// <summary>
    /// Stops are fields with a driver or without an expression; a field with an expression but no
    /// driver is filled by Evaluate yet skipped by navigation.
    /// </summary>
    public bool IsStopAt
    {
      get
      {
        return (myField.InitialRange >= 0 || myField.Expression == null);
      }
    }

    /// <summary>
    /// Lexes the whole document as C# and advances to the first token that ends at or after the
    /// range's start.
    /// </summary>
    private string EscapeString(string text, IDocument document, TextRange textRange)
    {
      Psi.LanguageService languageService = Psi.LanguageService.GetLanguageService(LanguageType.CSHARP);
      Lexing.ILexer lexer = languageService.CreateLexer(document.GetChars());
      do
      {
        lexer.Advance();
      }
      while (lexer.TokenType >= 0 && lexer.TokenEnd < textRange.StartOffset);
      // Running out of tokens before reaching the range leaves the text unescaped.
      if (lexer.TokenType < 0)
      {
        return text;
      }
      // Escapes only when that one token reaches the range's end and its type equals
      // StringLiteralTokenType. For such a token spanning 20 to 30 and a range of 22 to 25, 30 >=
      // 25, so the text goes through StringUtil.Escape.
      if (lexer.TokenEnd >= textRange.EndOffset && lexer.TokenType == StringLiteralTokenType)
      {
        return StringUtil.Escape(text);
      }
      return text;
    }
  }
}
