/*
 * Describes one textual search hit. It holds the project item, the line and column from 0, the
 * hit's range in the file text, and a representation range measured from the hit's start. The
 * reference constructor derives all of these from the text of the reference's file; the other
 * constructor takes them as given. Equality uses only the project item and the coordinates.
 * FindResultPerFile groups the hits of one file and sorts them by coordinates.
 */
using System;
using System.Collections;

using JetBrains.DataStructures;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Psi.Impl.Resolve;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Shell;

namespace JetBrains.MelbeTra.Psi.Search {

  public class TextualFindResultItem : global::IDE.INavigationResult {
    IProjectItem myProjectItem;
    DocumentCoords myCoords;
    /// <summary>
    /// Relative to ResultRange.StartOffset, not to the file; AbsoluteRepresentationRange and Show
    /// both add that offset.
    /// </summary>
    TextRange myRepresentationRange;
    TextRange myResultRange;
    IDeclaredElement myTarget;

    public IProjectItem ProjectItem {
      get { return myProjectItem; }
    }

    public DocumentCoords Coords {
      get { return myCoords; }
    }

    public TextRange RepresentationRange {
      get { return myRepresentationRange; }
    }

    public TextRange ResultRange {
      get { return myResultRange; }
    }

    public TextRange AbsoluteRepresentationRange {
      get {
        TextRange relativeRange = RepresentationRange;
        // With a result range starting at 120 and a representation range of 0..5, the range is
        // shifted by 120 to cover offsets 120 to 125 of the file.
        return relativeRange.Move(ResultRange.StartOffset);
      }
    }

    public IDeclaredElement Target {
      get { return myTarget; }
    }

    public TextualFindResultItem(IProjectItem projectItem,
      DocumentCoords coords, TextRange representationRange, TextRange resultRange, IDeclaredElement target) {
      myProjectItem = projectItem;
      myCoords = coords;
      myRepresentationRange = representationRange;
      myResultRange = resultRange;
      myTarget = target;
    }

    /// <summary>
    /// A hit at a reference: the result range is the reference's range in its file (where its
    /// readers look the reference up), the representation range is the whole of it, and the
    /// coordinates are the reference's line and column (both from 0).
    /// </summary>
    public TextualFindResultItem(IReference reference, IDeclaredElement target) {
      myTarget = target;
      TextRange range = GetRepresentationRange(reference);
      IElement element = reference.GetElement();
      IFile file = element == null ? null : element.GetContainingFile();
      myProjectItem = file == null ? null : file.ProjectItem;
      // When there is no element or file, the text is empty, so the offset clamps to 0, the
      // coordinates are (0, 0) and the project item is null.
      string text = file == null ? "" : file.ToTreeNode().GetText();

      // The start is clamped into 0..text.Length. A start of 50 in a 20-character text becomes 20.
      int offset = Math.Max(0, Math.Min(range.StartOffset, text.Length));
      int line = 0;
      int lineStart = 0;
      for (int i = 0; i < offset; i++) {
        if (text[i] == '\n') {
          line++;
          lineStart = i + 1;
        }
      }

      myCoords = new DocumentCoords(line, offset - lineStart);
      // Keeps the reference's length, with a negative length clamped to 0. The end is not clipped
      // to the text, so a start clamped from 50 to 20 with length 3 gives 20..23.
      myResultRange = new TextRange(offset, offset + Math.Max(0, range.EndOffset - range.StartOffset));
      myRepresentationRange = new TextRange(0, myResultRange.Length);
    }

    /// <summary>
    /// Declared elements use the name range of their first declaration, which must be an
    /// IDeclarationNode for the cast. An element with no declarations, or an object of any other
    /// kind, gives the empty range at 0.
    /// </summary>
    private static TextRange GetRepresentationRange(object findResult) {
      IReference reference = findResult as IReference;
      if (reference != null) {
        return reference.GetRange();
      }
      IDeclaredElement element = findResult as IDeclaredElement;
      if (element != null) {
        IDeclaration[] declarations = element.GetDeclarations();
        if (declarations.Length > 0) {
          return ((IDeclarationNode) declarations[0]).GetNameRange();
        }
      }
      return new TextRange(0, 0);
    }

    /// <summary>
    /// After this, Target is null; the location and coordinates stay as they were.
    /// </summary>
    public void DropTarget() {
      myTarget = null;
    }

    #region INavigationResult Members

    public bool Equals(global::IDE.INavigationResult otherResult) {
      TextualFindResultItem result = otherResult as TextualFindResultItem;
      if (result == null) {
        return false;
      }
      // myProjectItem must be non-null. Two hits at the same line and column are equal even if
      // their ranges differ.
      return (myProjectItem.Equals(result.myProjectItem) 
        && myCoords.Equals(result.myCoords));
    }

    public void Show() {
      // If no editor opens, nothing happens. Otherwise the caret goes to the absolute start of the
      // representation range.
      IEditor editor = Shell.Shell.Instance.EditorManager.OpenEditor(myProjectItem.Location);
      if(editor!=null) {
        editor.CaretModel.MoveToOffset(myResultRange.StartOffset + myRepresentationRange.StartOffset);
        editor.ScrollToCaret(ScrollType.CENTERED);
      }  
    }

    #endregion
    
    public override string ToString() {
      // Shows the file location followed by the hit's start offset, for example ": 120".
      return ProjectItem.Location + String.Format(": {0}", myResultRange.StartOffset);
    }
  }

  /// <summary>
  /// A struct that holds a reference to its list, so copies share and change the same occurrences.
  /// A default instance has no list, so it must be made through the constructor before any
  /// occurrence is added.
  /// </summary>
  public struct FindResultPerFile  {
    private readonly IProjectItem myProjectItem;
    private ArrayList myOccurrences;
    public FindResultPerFile(IProjectItem projectItem)
    {
      myProjectItem = projectItem;
      myOccurrences = new ArrayList();
    }


    public TextualFindResultItem[] GetItems() {
      // Returns a new typed array; adding to it later does not change the group.
      return (TextualFindResultItem[]) myOccurrences.ToArray(typeof(TextualFindResultItem));
    }



    public string FileName {
      get { return myProjectItem.Location; }
    }

    public IProjectItem ProjectItem {
      get { return myProjectItem; }
    }

    public void AddOccurrence(TextualFindResultItem result) {
      myOccurrences.Add(result);
    }

    public int GetNumOccurrences() {
      return myOccurrences.Count;
    }

    public void Sort() {
      // Sorts in place by line and column through DocumentCoords.Compare, so GetItems returns the
      // hits in document order afterwards.
      myOccurrences.Sort(new MyComparer());
    }


    private class MyComparer : IComparer {
      #region IComparer Members

      public int Compare(object x, object y) {
        TextualFindResultItem a = (TextualFindResultItem)x;
        TextualFindResultItem b = (TextualFindResultItem)y;
        return DocumentCoords.Compare(a.Coords, b.Coords);
      }

      #endregion
    }
  }
}
