using System;
using System.Drawing;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.Lookup;
using JetBrains.MelbeTra.UI.PopupManager;
using JetBrains.MelbeTra.Util;

namespace MelbeTra {
  /// <summary>
  /// Positoins lookup windows, aligning left edge of the popup with
  /// the left edge of position of the last entered symbol in the editor
  /// </summary>
  public class LookupPositionProvider : IPositionProvider {
    private EditorPositionProvider myEditorPositionProvider;
    private int myIconWidth;

    public LookupPositionProvider(EditorView editorView, int offset, int iconWidth) {
      myEditorPositionProvider = new EditorPositionProvider(editorView, RelativeEditorPosition.BelowVisibleLeft, offset, false);
      myIconWidth = iconWidth;
      myEditorPositionProvider.UseEditorBounds = true;
      myEditorPositionProvider.PositionChanged += EditorProviderPositionChanged;
    }

    private void EditorProviderPositionChanged(object sender, EventArgs e) {
      InvokePositionChanged();
    }

    #region IPositionProvider Members

    public event EventHandler PositionChanged;

    public Point GetPosition(ref Size size) {
      Point result = myEditorPositionProvider.GetPosition(ref size);

      // An empty point is treated as no position and is returned as is.
      if (result == Point.Empty) {
        return result;
      }

      // Moves the popup left by the icon width so the name text, not the icon, lines up with the
      // typed text. It is skipped when X would not stay positive. Example: 100 with an 18-pixel
      // icon gives 82.
      if (result.X > myIconWidth) {
        result -= new Size(myIconWidth, 0);
      }

      return result;
    }

    public IView View {
      get {
        return myEditorPositionProvider.View;
      }
    }
    #endregion

    private void InvokePositionChanged() {
      if (PositionChanged != null) {
        PositionChanged(this, EventArgs.Empty);
      }
    }
  }
}
