/*
 * Describes a lookup item built from plain text, with optional type text and optional emphasis of
 * the whole name.
 */
using JetBrains.MelbeTra.CodeInsight.Editor;
using JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.Lookup;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.CodeInsight.Editor.Actions.CodeCompletion {
  public class TextLookupItem : LookupItemBase {
    public override void CancelShrink() {
    }

    /// <summary>
    /// Uses an empty type text.
    /// </summary>
    public TextLookupItem(string text) : this(text, "") { }

    public TextLookupItem(string text, string typeText) {
      SetDisplayName(LookupUtil.FormatLookupString(text));
      SetDisplayTypeName(LookupUtil.FormatLookupString(typeText));
      // The display strings are formatted by LookupUtil, while TypeInName keeps the raw text for
      // matching and statistics.
      SetTypeInName(text);
    }
    
    public TextLookupItem(string text, string typeText, bool emphasize) : this(text, typeText) {
      if (emphasize) {
        // Emphasis spans the whole formatted display name, from offset 0 to its length.
        LookupUtil.AddEmphasize(DisplayName, new TextRange(0, DisplayName.Length));
      }
    }    
  }
}
