using System.Collections;

using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl {
  /// <summary>
  /// Orders highlight infos by the start of their original range, and a wider range before a
  /// narrower one that starts at the same place, so equal and nested ranges end up next to each
  /// other.
  /// </summary>
  public class HighlightInfoComparer : IComparer {
    public int Compare(object x, object y) {
      TextRange rangeX = ((IHighlightInfo)x).OriginalRange;
      TextRange rangeY = ((IHighlightInfo)y).OriginalRange;
      if (rangeX.StartOffset != rangeY.StartOffset)
        return rangeX.StartOffset - rangeY.StartOffset;
      return rangeY.EndOffset - rangeX.EndOffset;
    }
  }
}
