/*
 * Represents one or more textual search hits in a single project file as a result item.
 * Construction records each hit's range, its current text and a range marker in the document. It
 * then builds a rich-text line with a (line,column) prefix and the trimmed source line, with each
 * hit in bold. The item listens for document changes, and once any marker is invalid or its text
 * differs from the recorded one, it prefixes the line with a red INVALID, disposes itself and
 * raises PresentationChanged. CreateMergeNode sorts single-hit items and gathers their markers
 * into one multi-hit item.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Component;
using JetBrains.MelbeTra.CommonControls;
using JetBrains.MelbeTra.EditorManager;
using JetBrains.MelbeTra.FindResultsView.Impl;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.CSharp;
using JetBrains.MelbeTra.UI.Fonts;
using JetBrains.UI.RichText;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Editor.RangeMarkers;
using JetBrains.MelbeTra.TextControl;

namespace JetBrains.MelbeTra.FindResultsView
{
  /// <summary>
  /// Every range is read through myDocument, the document of the given project file, so all hits of
  /// one item must lie in that file.
  /// </summary>
  public class TextualFindResultsViewItem : IFindResultsViewItem
  {
    /// <summary>
    /// Presentable project path, used for grouping keys, for ordering in CompareTo and by
    /// Directory.
    /// </summary>
    private readonly string myFile;
    private readonly bool myIsRead;
    private readonly bool myIsWrite;

    private readonly INamespace myNs;
    private readonly ITypeElement myTypeElement;
    private readonly ITypeMember myTypeMember;
    private readonly IDocument myDocument;

    /// <summary>
    /// The three arrays below are parallel, one entry per hit. myRanges holds positions as found,
    /// myRangeMarkers follows them through edits, and myOriginalTexts holds the text at each range
    /// when the item was created.
    /// </summary>
    private RichText myLine;
    private IProjectFile myProjectFile;
    private TextRange[] myRanges;
    private IRangeMarker[] myRangeMarkers;
    private string[] myOriginalTexts;

    /// <summary>
    /// Set only by Dispose. It stops a second unsubscription and makes UpdateString do nothing
    /// afterwards.
    /// </summary>
    private bool myIsDisposed = false;

    /// <summary>
    /// Looks up the containing member, type and namespace from the syntax tree only when the file
    /// is a C# file whose range maps into it; otherwise those three stay null and only the text hit
    /// is kept.
    /// </summary>
    public TextualFindResultsViewItem(IProjectFile projectFile, TextRange range, bool isRead, bool isWrite)
    {
      Logger.Assert(projectFile != null, "projectFile != null");

      myDocument = DocumentManager.GetInstance(projectFile.GetSolution()).GetDocument(projectFile);

      myIsRead = isRead;
      myIsWrite = isWrite;
      myFile = projectFile.GetPresentableProjectPath();
      myProjectFile = projectFile;

      ICSharpFile file = PsiManager.GetInstance(projectFile.GetSolution()).GetPsiFile(projectFile) as ICSharpFile;
      if (file != null)
      {
        // Maps the document range into the tree's coordinates; an invalid result skips the element
        // lookup.
        TextRange rng = file.Translate(new DocumentRange(projectFile, range));

        if (rng.IsValid)
        {
          IElement el = file.FindElementAt(rng);

          if (el != null)
          {
            ITypeMemberDeclaration typeMemberDeclaration = (ITypeMemberDeclaration)el.GetContainingElement(typeof (ITypeMemberDeclaration), false);
            // The nearest member declaration can itself be a type declaration; it is dropped so
            // TypeMember only names members that are not types.
            if (typeMemberDeclaration is ITypeDeclaration)
              typeMemberDeclaration = null;

            ITypeDeclaration typeDeclaration = (ITypeDeclaration)el.GetContainingElement(typeof(ITypeDeclaration), false);

            INamespaceDeclaration nsDeclaration = (INamespaceDeclaration)el.GetContainingElement(typeof(INamespaceDeclaration), false);

            if (typeMemberDeclaration != null)
              myTypeMember = (ITypeMember)typeMemberDeclaration.DeclaredElement;

            if (typeDeclaration != null)
              myTypeElement = (ITypeElement)typeDeclaration.DeclaredElement;

            if (nsDeclaration != null)
              myNs = (INamespace)nsDeclaration.DeclaredElement;
          }
        }
      }

      // Wrapping the single range lets this item share the array-based code used by merged items.
      TextRange[] tranges = new TextRange[] {range};
      SetRangeMarkers(tranges);

      // Must follow SetRangeMarkers, because EvaluateText reads myRanges[0].
      EvaluateText();
    }

    /// <summary>
    /// For callers that already know the containing code elements; forwards a one-element array.
    /// </summary>
    public TextualFindResultsViewItem(TextRange range, ITypeMember typeMember, ITypeElement typeElement, INamespace ns, bool isRead, bool isWrite, IProjectFile projectFile)
      : this(new TextRange[] { range }, typeMember, typeElement, ns, isRead, isWrite, projectFile)
    {
    }

    /// <summary>
    /// Requires at least one range, since EvaluateText, Navigate, GroupID and CompareTo all use the
    /// first.
    /// </summary>
    private TextualFindResultsViewItem(TextRange[] ranges, ITypeMember typeMember, ITypeElement typeElement, INamespace ns, bool isRead, bool isWrite, IProjectFile projectFile)
    {
      Logger.Assert(projectFile != null, "projectFile != null");
      Logger.Assert(ranges != null, "ranges != null");
      Logger.Assert(ranges.Length > 0, "ranges.Length > 0");

      myDocument = DocumentManager.GetInstance(projectFile.GetSolution()).GetDocument(projectFile);

      myTypeMember = typeMember;
      myTypeElement = typeElement;
      myNs = ns;
      myProjectFile = projectFile;
      myIsWrite = isWrite;
      myIsRead = isRead;
      myFile = projectFile.GetPresentableProjectPath();

      SetRangeMarkers(ranges);

      EvaluateText();
    }

    /// <summary>
    /// Used by CreateMergeNode: it reuses the markers and original texts of the merged items
    /// instead of creating new ones, so change tracking carries on from those markers.
    /// </summary>
    private TextualFindResultsViewItem(TextRange[] ranges, IRangeMarker[] rangeMarkers, string[] originalTexts,
      ITypeMember typeMember, ITypeElement typeElement, INamespace ns, bool isRead, bool isWrite, IProjectFile projectFile)
    {
      Logger.Assert(projectFile != null, "projectFile != null");
      Logger.Assert(ranges != null, "ranges != null");
      Logger.Assert(ranges.Length > 0, "ranges.Length > 0");

      myDocument = DocumentManager.GetInstance(projectFile.GetSolution()).GetDocument(projectFile);

      myTypeMember = typeMember;
      myTypeElement = typeElement;
      myNs = ns;
      myProjectFile = projectFile;
      myIsWrite = isWrite;
      myIsRead = isRead;
      myFile = projectFile.GetPresentableProjectPath();

      myRangeMarkers = rangeMarkers;
      myRanges = ranges;
      myOriginalTexts = originalTexts;

      EvaluateText();
    }

    /// <summary>
    /// Returns the field itself, holding positions from creation time; they do not follow later
    /// edits.
    /// </summary>
    public TextRange[] GetRanges()
    {
      return myRanges;
    }

    /// <summary>
    /// Shared by every item; the font is read once at type initialisation.
    /// </summary>
    private static readonly RichTextParameters ourParameters = new RichTextParameters(FontsManager.Instance.ListFont);

    /// <summary>
    /// Builds the text from the line of the first range only. The bold offsets of all ranges are
    /// computed against that line's start, so every range is expected on it.
    /// </summary>
    private void EvaluateText()
    {
      DocumentCoords startCoords = myDocument.GetCoordsByOffset(myRanges[0].StartOffset);
      string linePrefix = "(" + (startCoords.Line + 1) + "," + (startCoords.Column + 1) + ")";
      string line = myDocument.GetLine(startCoords.Line);

      // Tabs become spaces first, so leading tabs are trimmed too. Each tab maps to one character,
      // so s keeps the length of line, and offset counts the removed indent: "\t  x = y" gives 3.
      string s = line.Replace('\t', ' ');

      string line2 = s.TrimStart(' ');
      int offset = line.Length - line2.Length;
      myLine = new RichText(linePrefix + " " + line2, ourParameters);

      for (int i = 0; i < myRanges.Length; i++)
      {
        TextRange  textRange = myRanges[i];
        // Position in the rich text is the column in the line, minus the removed indent, plus the
        // prefix and its space. Example: line starts at 100, indent 3, prefix "(5,8)", hit at 110
        // gives 110 - 100 - 3 + 5 + 1 = 13.
        int occurenceOffsetInLine = textRange.StartOffset - myDocument.GetLineStartOffset(startCoords.Line) - offset
          + linePrefix.Length + 1;
        myLine.SetStyle(FontStyle.Bold, occurenceOffsetInLine, textRange.Length);
      }
      // Only the position prefix is coloured.
      myLine.SetColors(Color.Blue, Color.Transparent, 0, linePrefix.Length);
      // Every constructor ends in EvaluateText, so each item subscribes once; Dispose removes the
      // handler.
      myDocument.DocumentChanged += MyDocument_OnDocumentChanged;
    }

    /// <summary>
    /// Stores each range's current text beside a marker so that IsValid can later detect edits by
    /// comparing them.
    /// </summary>
    private void SetRangeMarkers(TextRange[] ranges)
    {
      myRanges = ranges;
      myOriginalTexts = new string[ranges.Length];
      myRangeMarkers = new IRangeMarker[ranges.Length];

      for (int i = 0; i < ranges.Length; i++)
      {
        TextRange textRange = ranges[i];
        myOriginalTexts[i] = myDocument.GetText(textRange);
        myRangeMarkers[i] = myDocument.CreateRangeMarker(textRange);
      }
    }

    /// <summary>
    /// Builds a new line of red "INVALID" followed by the old text, then disposes; because Dispose
    /// sets myIsDisposed, a later call returns at once and the prefix is never added twice.
    /// </summary>
    private void UpdateString()
    {
      if (myIsDisposed)
        return;
      
      if (!IsValid)
      {
        RichText lineNew = new RichText("INVALID", ourParameters);
        RichText oldline = myLine;

        lineNew.Append(oldline);
        lineNew.SetColors(Color.Red, Color.Transparent, 0, "INVALID".Length);
        myLine = lineNew;

        Dispose();
      }
    }

    /// <summary>
    /// Acts only once the item is invalid. UpdateString disposes, which unsubscribes this handler,
    /// so the notice is sent once; the second Dispose returns at once.
    /// </summary>
    void MyDocument_OnDocumentChanged(DocumentChangeEventArgs args)
    {
      if (!IsValid)
      {
        UpdateString();
        Dispose();

        if (PresentationChanged != null)
          PresentationChanged(this);
      }
    }

    /// <summary>
    /// False as soon as any marker is invalid or the text now under it differs from the text
    /// captured at creation.
    /// </summary>
    public bool IsValid
    {
      get
      {
        for (int i = 0; i < myRangeMarkers.Length; i++)
        {
          IRangeMarker rangeMarker = myRangeMarkers[i];
          if (!rangeMarker.IsValid || myDocument.GetText(rangeMarker.Range) != myOriginalTexts[i])
            return false;
        }
        return true;
      }
    }

    /// <summary>
    /// Returns the current line, so after invalidation the INVALID-prefixed text is shown.
    /// </summary>
    public virtual FindResultsViewItemPresentation GetPresentation(ItemPresentationContext context)
    {
      return new FindResultsViewItemPresentation(myLine, null);
    }

    public event PresentationChangedHandler PresentationChanged;

    /// <summary>
    /// Does nothing when the project file has no solution. With focus transfer it moves the caret
    /// to the first hit and focuses the editor. Without it, it highlights the still-valid hits and
    /// moves the caret without taking focus.
    /// </summary>
    public void Navigate(bool transferFocus)
    {
      ISolution solution = myProjectFile.GetSolution();
      if (solution == null)
        return;

      ITextControl textControl = EditorManager.EditorManager.GetInstance(solution).OpenProjectFile(myProjectFile, transferFocus);
      if (textControl != null)
      {
        if (transferFocus)
        {
          // The marker's current range is used, not myRanges, so navigation follows edits made
          // since the search.
          textControl.CaretModel.MoveToOffset(myRangeMarkers[0].Range.StartOffset);
          textControl.ScrollingModel.ScrollToCaret(TextControlScrollType.MakeVisibleAndMoveCaret);
          textControl.WindowModel.Focus();
        }
        else
        {
          // Invalid markers are left out; when none remain, no highlighters are set.
          ArrayList allRanges = new ArrayList();

          foreach (IRangeMarker rangeMarker in myRangeMarkers)
          {
            if (rangeMarker.IsValid)
              allRanges.Add(rangeMarker.Range);
          }
          if (allRanges.Count > 0)
          {
            OccurenceHighlightingManager highlightingManager =
              (OccurenceHighlightingManager) ((IComponentContainer) myProjectFile.GetSolution()).GetComponent(
                typeof (OccurenceHighlightingManager));
            highlightingManager.SetHighlighters(myDocument, (TextRange[]) allRanges.ToArray(typeof (TextRange)));
          }

          textControl.CaretModel.MoveToOffset(myRangeMarkers[0].Range.StartOffset);
          textControl.ScrollingModel.ScrollToCaret(TextControlScrollType.MakeVisibleAndMoveCaret);
        }
      }
    }

    public string GroupName
    {
      get
      {
        return "TextualOccurence";
      }
    }

    /// <summary>
    /// Builds a new key on each call. Keys are equal for items whose first hit currently sits on
    /// the same line of the same file.
    /// </summary>
    public object GroupID
    {
      get
      {
        return new ItemLinePosition(File, myDocument.GetCoordsByOffset(myRangeMarkers[0].Range.StartOffset).Line);
      }
    }

    class ItemLinePosition
    {
      private string myFile;
      private int myLine;

      public ItemLinePosition(string file, int line)
      {
        myFile = file;
        myLine = line;
      }

      public override bool Equals(object obj)
      {
        ItemLinePosition ilp = obj as ItemLinePosition;
        if (ilp == null)
          return false;

        return myFile.Equals(ilp.myFile) && myLine.Equals(ilp.myLine);
      }

      public override int GetHashCode()
      {
        return myFile.GetHashCode()*23 + myLine;
      }
    }


    /// <summary>
    /// Sorts the items by CompareTo (file, then first-hit offset) and copies each item's single
    /// range, marker and original text into a new multi-hit item. Every item must be a
    /// TextualFindResultsViewItem with exactly one range. The code elements, read/write flags and
    /// project file come from this item, not from the merged ones.
    /// </summary>
    public IFindResultsViewItem CreateMergeNode(IFindResultsViewItem[] items)
    {
      TextRange[] ranges = new TextRange[items.Length];
      IRangeMarker[] rangeMarkers = new IRangeMarker[items.Length];
      string[] originalTexts = new string[items.Length];

      ArrayList itemsList = new ArrayList(items);
      itemsList.Sort();
      
      for(int i = 0; i < itemsList.Count; i++)
      {
        IFindResultsViewItem item = (IFindResultsViewItem)itemsList[i];

        TextualFindResultsViewItem textualFindResultsViewItem = item as TextualFindResultsViewItem;
        Logger.Assert(textualFindResultsViewItem != null, "textualFindResultsViewItem != null");
        Logger.Assert(textualFindResultsViewItem.myRanges.Length == 1, "textualFindResultsViewItem.myRanges.Length == 1");

        ranges[i] = textualFindResultsViewItem.myRanges[0];
        rangeMarkers[i] = textualFindResultsViewItem.myRangeMarkers[0];
        originalTexts[i] = textualFindResultsViewItem.myOriginalTexts[0];
      }

      return new TextualFindResultsViewItem(ranges, rangeMarkers, originalTexts, myTypeMember, myTypeElement, myNs, IsRead, IsWrite, myProjectFile);
    }

    public bool IsRead { get { return myIsRead; } }
    
    public bool IsWrite { get { return myIsWrite; } }

    public ITypeMember TypeMember { get { return myTypeMember; } }
    
    public ITypeElement TypeElement { get { return myTypeElement; } }
    
    public INamespace Namespace { get { return myNs; } }
    
    public string File { get { return myFile; } }
    
    /// <summary>
    /// Cuts the path at the last separator of either kind: "Proj\Sub\A.cs" gives "Proj\Sub".
    /// </summary>
    public string Directory { get { return myFile.Substring(0, myFile.LastIndexOfAny(new[] {Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar})); } }
    
    /// <summary>
    /// One for a single-hit item, or the number of merged items for a merge node.
    /// </summary>
    public int Occurences { get { return myRangeMarkers.Length; } }

    /// <summary>
    /// Orders by file path, then by the first marker's current start offset; the cast throws if the
    /// other item is of another type.
    /// </summary>
    public int CompareTo(object obj)
    {
      TextualFindResultsViewItem other = (TextualFindResultsViewItem) obj;
      if (other.File == File)
        return myRangeMarkers[0].Range.StartOffset.CompareTo(other.myRangeMarkers[0].Range.StartOffset);
      return File.CompareTo(other.File);
    }

    /// <summary>
    /// Returns early on repeat calls. Besides unsubscribing, it asks the solution's occurrence
    /// highlighting manager to remove its highlighters; this step is skipped when the file has no
    /// solution or the manager is absent.
    /// </summary>
    public void Dispose()
    {
      if (myIsDisposed)
        return;

      myIsDisposed = true;
      myDocument.DocumentChanged -= MyDocument_OnDocumentChanged;
      if (myProjectFile != null && myProjectFile.GetSolution() != null)
      {
        OccurenceHighlightingManager manager =
          (OccurenceHighlightingManager)
          ((IComponentContainer) myProjectFile.GetSolution()).GetComponent(
            typeof (OccurenceHighlightingManager));
        if (manager != null)
          manager.RemoveHighlighters();
      }
    }

    public void AddItem(IFindResultsViewItem item)
    {
    }
  }
}
