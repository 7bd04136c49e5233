/*
 * Immutable pair of a text range and a highlighting type. TextHighlightingManager's handler turns
 * Write entries into write-usage highlights and all other types into plain usage highlights.
 */
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Tips;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Services.CodeInsight.Editor.Highlighting {
  public class HighlightingEntry {
    public TextRange Range {
      get {
        return myRange;
      }
    }
    public HighlightingType Type {
      get {
        return myHighlightingType;
      }
    }

    private TextRange myRange;
    private HighlightingType myHighlightingType;

    public HighlightingEntry(TextRange range, HighlightingType highlightingType) {
      myRange = range;
      myHighlightingType = highlightingType;
    }
  }

}
