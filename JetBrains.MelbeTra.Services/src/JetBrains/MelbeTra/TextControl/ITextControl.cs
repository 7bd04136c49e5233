using System;
using System.Windows.Forms;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.TextControl.Markup;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.TextControl
{
  /// <summary>
  /// The newer name of the core's editor: VSEditor, TestEditor and the WinForms text control are
  /// text controls. Its caret, selection and scrolling models are the editor's.
  /// </summary>
  public interface ITextControl : IEditor, IDisposable
  {
    /// <summary>
    /// The highlighters of the document this control shows.
    /// </summary>
    IMarkupModel MarkupModel { get; }

    ITextControlWindowModel WindowModel { get; }

    VisualPosition OffsetToVisual(int offset);
  }

  /// <summary>
  /// A text control made by TextControlManager: a WinForms control to place in a form.
  /// </summary>
  public interface IWinFormTextControl : ITextControl
  {
    Control ContentControl { get; }
  }

  public delegate void TextControlEventHandler(ITextControl textControl);

  public interface ITextControlWindowModel
  {
    void Focus();
    event TextControlEventHandler GotFocus;
  }

  /// <summary>
  /// How a view scrolls to a position: just enough to show it (MakeVisible, Ensure,
  /// MakeVisibleAndMoveCaret), with it on the top line (TOP) or in the middle (Center).
  /// </summary>
  public enum TextControlScrollType
  {
    MakeVisible,
    MakeVisibleAndMoveCaret,
    Ensure,
    TOP,
    Center
  }

  /// <summary>
  /// Colors a document by its text, range by range.
  /// </summary>
  public interface ISyntaxHighlighting
  {
    /// <summary>
    /// The range to paint again after a change.
    /// </summary>
    TextRange OnDocumentChange(ITextControl textControl, DocumentChangeEventArgs args);

    /// <summary>
    /// The attributes of the text at the offset, and the range they hold for; its end offset is
    /// the last character of the range.
    /// </summary>
    TextRange GetAttributesForOffset(ITextControl textControl, int offset, out HighlighterAttributes attributes);
  }
}
