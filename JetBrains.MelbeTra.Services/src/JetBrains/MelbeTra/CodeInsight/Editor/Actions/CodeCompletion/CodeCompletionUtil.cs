/*
 * Helpers shared by the completion code: they pick editor offsets from the selection or the caret,
 * open the parameter-info popup at the first parenthesis in a range, and compute the text range of
 * a reference, widening it to include the signature for doc-comment references.
 */
using System;

using JetBrains.MelbeTra.Editor;

using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Impl;

using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.CodeInsight.Editor.Actions.CodeCompletion {
  public sealed class CodeCompletionUtil {
    private CodeCompletionUtil() {}

    /// <summary>
    /// A non-empty selection gives its end, otherwise the caret offset.
    /// </summary>
    public static int GetContextEvaluationOffset(IEditor editor) {
      if (editor.SelectionModel.GetSelection().Length > 0) {
        return editor.SelectionModel.GetSelection().EndOffset;
      }
      int result = editor.CaretModel.GetOffset();
      return result;
    }

    /// <summary>
    /// Same rule as above but takes the selection start.
    /// </summary>
    public static int GetListEvaluationOffset(IEditor editor) {
      if (editor.SelectionModel.GetSelection().Length > 0) {
        return editor.SelectionModel.GetSelection().StartOffset;
      }
      int result = editor.CaretModel.GetOffset();
      return result;
    }

    /// <summary>
    /// Does nothing when auto-popup is off or the range holds no "(". The range end is clamped to
    /// the document length first; for example, a range of 40 to 60 in a 50-character document reads
    /// 40 to 50, and a "(" at index 3 opens the popup at 43.
    /// </summary>
    public static void ShowParameterInfo(IEditor editor, TextRange range, IDeclaredElementInfo signature) {
      Logger.Assert(range.StartOffset >= 0, "range.StartOffset >= 0");
      if (!ParameterInfoPopupController.Instance.AutopopupOn) {
        return;
      }

      if (range.EndOffset > editor.Document.GetTextLength()) {
        range = new TextRange(range.StartOffset, editor.Document.GetTextLength());
      }
      int offset = editor.Document.GetText(range).IndexOf("(");

      if (offset >= 0) {
        ParameterInfoPopupController.Instance.PopupParameterInfo(editor, range.StartOffset + offset, signature == null ? null : signature.GetDeclaredElement());
      }
    }

    public static void MoveParameterInfoOnTop() {
      ParameterInfoPopupController.Instance.MoveParameterInfoOnTop();
    }

    public static TextRange GetReferenceRange(IReference reference) {
      // A doc-comment reference covers its name plus its signature when the signature range is
      // valid, and the name alone otherwise.
      if (reference is IDocCommentReference) {
        IDocCommentReference docReference = (IDocCommentReference)reference;
        TextRange range = docReference.GetSignatureRange();
        TextRange nameRange = docReference.GetRange();
        if (!range.IsValid) {
          return nameRange;
        }
        return nameRange.Join(range);
      } else {
        return reference.GetRange();
      }
    }
  }
}
