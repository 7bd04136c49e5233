/*
 * Holds the highlighters of documents and the attributes they are drawn with.
 * DocumentMarkupManager creates one MarkupModel per document on the first request and keeps it in
 * that document's user data, so all callers for a document share one model. Each AddHighlighter
 * overload turns its range into a range marker of the document, so the highlighter's range follows
 * later edits. It then wraps that marker in a Highlighter carrying explicit colors, an attribute
 * id or a highlighting kind, and inserts it into a list kept in layer order. Adding or removing
 * raises Changed, which lets views repaint.
 */
using System;
using System.Collections;
using System.Drawing;
using JetBrains.MelbeTra.CodeInsight;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Editor.RangeMarkers;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.TextControl.Markup
{
  /// <summary>
  /// EXACT_RANGE marks the characters of the range, LINES_IN_RANGE the whole lines it touches.
  /// </summary>
  public enum AreaType
  {
    EXACT_RANGE,
    LINES_IN_RANGE
  }

  /// <summary>
  /// Colors a highlighter draws its range with; UNDEFINED_COLOR leaves the text's own.
  /// </summary>
  public class HighlighterAttributes
  {
    /// <summary>
    /// Equal to Color.Empty, whose IsEmpty is true; the painting code skips empty colors, so an
    /// undefined color leaves the color beneath it.
    /// </summary>
    public static readonly Color UNDEFINED_COLOR = Color.Empty;

    private readonly Color myForeColor;
    private readonly Color myBackColor;

    /// <summary>
    /// Only a foreground; with an undefined background no background is filled for it.
    /// </summary>
    public HighlighterAttributes(Color foreColor) : this(foreColor, UNDEFINED_COLOR)
    {
    }

    public HighlighterAttributes(Color foreColor, Color backColor)
    {
      myForeColor = foreColor;
      myBackColor = backColor;
    }

    public Color ForeColor
    {
      get { return myForeColor; }
    }

    public Color BackColor
    {
      get { return myBackColor; }
    }
  }

  /// <summary>
  /// The mark a highlighter leaves on the error stripe; Empty leaves none.
  /// </summary>
  public class ErrorStripeAttributes
  {
    public static readonly ErrorStripeAttributes Empty = new ErrorStripeAttributes();
  }

  public interface IHighlighterTooltip
  {
    string GetTooltip(IHighlighter highlighter);
  }

  /// <summary>
  /// A range highlighter of a markup model: its range follows the edits of the document.
  /// </summary>
  public interface IHighlighter : IRangeHighlighter
  {
    AreaType AreaType { get; }
    /// <summary>
    /// Highlighters on higher layers are drawn over those on lower ones.
    /// </summary>
    int Layer { get; }
    /// <summary>
    /// Null for a highlighter added with an attribute id or a highlighting kind.
    /// </summary>
    HighlighterAttributes Attributes { get; }
    string AttributeId { get; }
    object UserData { get; set; }
  }

  /// <summary>
  /// The highlighters of one document, which every editor of the document draws. It is also the
  /// core's highlight model: a highlighter added with a highlighting kind is drawn in the editor
  /// settings' color of that kind.
  /// </summary>
  public interface IMarkupModel : IHighlightModel
  {
    IDocument Document { get; }

    IHighlighter AddHighlighter(Key key, TextRange range, AreaType areaType, int layer,
      HighlighterAttributes attributes, ErrorStripeAttributes errorStripeAttributes, IHighlighterTooltip tooltip);

    IHighlighter AddHighlighter(Key key, TextRange range, AreaType areaType, int layer,
      string attributeId, ErrorStripeAttributes errorStripeAttributes, IHighlighterTooltip tooltip);

    IEnumerator GetHighlighterEnumerator(Key key);

    /// <summary>
    /// Raised when a highlighter is added or removed.
    /// </summary>
    event EventHandler Changed;
  }

  /// <summary>
  /// Keeps one markup model per document, in the document's user data.
  /// </summary>
  public class DocumentMarkupManager
  {
    private static readonly DocumentMarkupManager ourInstance = new DocumentMarkupManager();
    private static readonly Key MARKUP_MODEL_KEY = new Key("Markup model");

    public static DocumentMarkupManager Instance
    {
      get { return ourInstance; }
    }

    /// <summary>
    /// The first call for a document creates its model and stores it in the document; later calls
    /// return that same instance, so highlighters added by one caller are seen by every other.
    /// </summary>
    public IMarkupModel GetMarkupModel(IDocument document)
    {
      IMarkupModel markupModel = (IMarkupModel) document.GetData(MARKUP_MODEL_KEY);
      if (markupModel == null)
      {
        markupModel = new MarkupModel(document);
        document.PutData(MARKUP_MODEL_KEY, markupModel);
      }
      return markupModel;
    }
  }

  internal class MarkupModel : IMarkupModel
  {
    private readonly IDocument myDocument;
    /// <summary>
    /// Ascending by layer after every Add; drawing it from first to last puts higher layers on top.
    /// </summary>
    private readonly ArrayList myHighlighters = new ArrayList();

    public MarkupModel(IDocument document)
    {
      myDocument = document;
    }

    public IDocument Document
    {
      get { return myDocument; }
    }

    public event EventHandler Changed;

    private IHighlighter Add(Highlighter highlighter)
    {
      // The whole list is sorted again after each insertion, with the new highlighter as comparer,
      // since any Highlighter compares two others by layer alone. ArrayList.Sort is not stable, so
      // highlighters of one layer may change their relative order.
      myHighlighters.Add(highlighter);
      // The lower layers come first, so they are drawn first.
      myHighlighters.Sort(highlighter);
      // Raised only after sorting, so handlers that read GetAllHighlighters find the new
      // highlighter in its layer position.
      if (Changed != null)
        Changed(this, EventArgs.Empty);
      return highlighter;
    }

    public IHighlighter AddHighlighter(Key key, TextRange range, AreaType areaType, int layer,
      HighlighterAttributes attributes, ErrorStripeAttributes errorStripeAttributes, IHighlighterTooltip tooltip)
    {
      // The range becomes a range marker of the document, so the highlighter's range moves with
      // later edits; attribute id and highlighting kind stay unset.
      return Add(new Highlighter(key, myDocument.CreateRangeMarker(range), areaType, layer, attributes, null, HighlightInfoType.NONE, tooltip));
    }

    public IHighlighter AddHighlighter(Key key, TextRange range, AreaType areaType, int layer,
      string attributeId, ErrorStripeAttributes errorStripeAttributes, IHighlighterTooltip tooltip)
    {
      // No attributes: painting then falls back to the attribute id.
      return Add(new Highlighter(key, myDocument.CreateRangeMarker(range), areaType, layer, null, attributeId, HighlightInfoType.NONE, tooltip));
    }

    public IRangeHighlighter AddHighlighter(Key key, TextRange range, HighlightInfoType type, RangeHighlighterWrapper rangeHighlighterWrapper)
    {
      IRangeHighlighter highlighter = AddHighlighter(key, range, type);
      // The list keeps the unwrapped highlighter; a wrapper is only handed back to the caller.
      return rangeHighlighterWrapper == null ? highlighter : rangeHighlighterWrapper(highlighter);
    }

    public IRangeHighlighter AddHighlighter(Key key, TextRange range, HighlightInfoType type)
    {
      // Highlighters of the core's kinds: exact range, layer 0, no colors of their own.
      return Add(new Highlighter(key, myDocument.CreateRangeMarker(range), AreaType.EXACT_RANGE, 0, null, null, type, null));
    }

    public IRangeHighlighter AddHighlighter(TextRange range, HighlightInfoType type)
    {
      // Null key: such highlighters are matched by GetHighlighters(null) and
      // RemoveHighlighters(null).
      return AddHighlighter(null, range, type);
    }

    public IRangeHighlighter AddHighlighter(IHighlightInfo info)
    {
      return AddHighlighter(null, info.OriginalRange, info.Type);
    }

    public void RemoveHighlighter(IRangeHighlighter highlighter)
    {
      // Changed is raised even when the highlighter was not in the list.
      myHighlighters.Remove(highlighter);
      if (Changed != null)
        Changed(this, EventArgs.Empty);
    }

    public void RemoveHighlighters(Key key)
    {
      // GetHighlighters returns a new array, so the list can be changed inside this loop; Changed
      // is raised once, even when nothing matched.
      foreach (IRangeHighlighter highlighter in GetHighlighters(key))
        myHighlighters.Remove(highlighter);
      if (Changed != null)
        Changed(this, EventArgs.Empty);
    }

    public IRangeHighlighter[] GetAllHighlighters()
    {
      // A fresh array each call, in layer order; changing it leaves the model untouched.
      return (IRangeHighlighter[]) myHighlighters.ToArray(typeof (IRangeHighlighter));
    }

    public IRangeHighlighter[] GetHighlighters(Key key)
    {
      ArrayList result = new ArrayList();
      // Keys are compared with ==; the result keeps the list's layer order.
      foreach (Highlighter highlighter in myHighlighters)
        if (highlighter.Key == key)
          result.Add(highlighter);
      return (IRangeHighlighter[]) result.ToArray(typeof (IRangeHighlighter));
    }

    public IEnumerator GetHighlighterEnumerator(Key key)
    {
      return GetHighlighters(key).GetEnumerator();
    }
  }

  internal class Highlighter : DefaultUserDataHolderImpl, IHighlighter, IComparer
  {
    private readonly Key myKey;
    private readonly IRangeMarker myRangeMarker;
    private readonly AreaType myAreaType;
    private readonly int myLayer;
    private readonly HighlighterAttributes myAttributes;
    private readonly string myAttributeId;
    private readonly HighlightInfoType myHighlightInfoType;
    private readonly IHighlighterTooltip myTooltip;
    private object myUserData;

    public Highlighter(Key key, IRangeMarker rangeMarker, AreaType areaType, int layer, HighlighterAttributes attributes,
      string attributeId, HighlightInfoType highlightInfoType, IHighlighterTooltip tooltip)
    {
      myKey = key;
      myRangeMarker = rangeMarker;
      myAreaType = areaType;
      myLayer = layer;
      myAttributes = attributes;
      myAttributeId = attributeId;
      myHighlightInfoType = highlightInfoType;
      myTooltip = tooltip;
    }

    public Key Key
    {
      get { return myKey; }
    }

    public AreaType AreaType
    {
      get { return myAreaType; }
    }

    public int Layer
    {
      get { return myLayer; }
    }

    public HighlighterAttributes Attributes
    {
      get { return myAttributes; }
    }

    public string AttributeId
    {
      get { return myAttributeId; }
    }

    public object UserData
    {
      get { return myUserData; }
      set { myUserData = value; }
    }

    public HighlightInfoType HighlightInfoType
    {
      get { return myHighlightInfoType; }
    }

    public string ToolTipText
    {
      // Asked of the tooltip on every read, passing this highlighter; null when no tooltip was
      // given.
      get { return myTooltip == null ? null : myTooltip.GetTooltip(this); }
    }

    public string RightGutterText
    {
      get { return null; }
    }

    public TextRange Range
    {
      // Read through the range marker, so it reflects edits made after the highlighter was added.
      get { return myRangeMarker.Range; }
    }

    public IDocument Document
    {
      get { return myRangeMarker.Document; }
    }

    public bool IsValid
    {
      get { return myRangeMarker.IsValid; }
    }

    public bool IsGreedyToLeft
    {
      get { return myRangeMarker.IsGreedyToLeft; }
      set { myRangeMarker.IsGreedyToLeft = value; }
    }

    public bool IsGreedyToRight
    {
      get { return myRangeMarker.IsGreedyToRight; }
      set { myRangeMarker.IsGreedyToRight = value; }
    }

    int IComparer.Compare(object x, object y)
    {
      // Negative when x is on a lower layer, zero on the same one; layers 2 and 5 give -3, so x
      // sorts first.
      return ((Highlighter) x).myLayer - ((Highlighter) y).myLayer;
    }
  }
}
