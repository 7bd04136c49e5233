/*
 * Duplicates the selection, or the caret's whole line when nothing is selected, placing the copy
 * right after the original. It works under a write lock, only after the document is made writable,
 * and records a use of the DuplicateText feature for tips.
 */
using JetBrains.MelbeTra.Actions;
using EnsureWritableResult = JetBrains.MelbeTra.Editor.EnsureWritableResult;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Resources;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Tips;
using JetBrains.MelbeTra.Util;
using Action = JetBrains.MelbeTra.Actions.Action;

namespace MelbeTra
{
  public class DuplicateAction : Action
  {
    public override string Description { get { return ResourcesMessages.GetActionDuplicate(); } }

    public override bool IsAvailable(IDataContext context)
    {
      return context.GetData ("editor") != null;
    }

    public override void Execute(IDataContext invocationContext)
    {
      IEditor editor = (IEditor)invocationContext.GetData ("editor");
      Logger.Assert (editor != null);
      if (Shell.Instance.DocumentManager.EnsureWritable(editor.Document) != EnsureWritableResult.OK) return;

      TipsManager.Instance.FeatureIsUsed ("DuplicateText");

      IBuffer buffer = editor.Document.Buffer;
      TextRange range = editor.SelectionModel.GetSelection();
      using (WriteLockCookie.Create ())
      {
        // With a selection, the copy goes at its end and the selection moves onto the copy. For
        // example, range 10..15 is inserted at 15 and 15..20 becomes selected.
        if (range.Length > 0)
        {
          editor.Document.InsertText (range.EndOffset, buffer.GetText (range));
          editor.SelectionModel.SelectText (range.Move (range.Length));
        }
        else
        {
          int offset = editor.CaretModel.GetOffset();
          int iLine = editor.CaretModel.GetLogicalPosition().Line;
          int pos1 = editor.Document.GetLineStartOffset (iLine);
          // The line text up to the next line's start, including its line break, is inserted at
          // that start, and the caret keeps its column. For example, offset 23 on a line at 20,
          // with the next line at 30, moves to 33.
          if (iLine < editor.Document.GetLineCount() - 1)
          {
            int pos2 = editor.Document.GetLineStartOffset (iLine + 1);
            editor.Document.InsertText (pos2, buffer.GetText (new TextRange (pos1, pos2)));
            editor.CaretModel.MoveToOffset (pos2 + (offset - pos1));
          }
          else
          {
            int pos2 = buffer.Length;
            // The last line has no following start, so the copy runs to the buffer end. Without a
            // trailing CR LF, one is added in front of the copy, and the caret shifts two more.
            if (buffer.Length >= 2 && buffer[buffer.Length - 2] == '\r' && buffer[buffer.Length - 1] == '\n')
            {
              editor.Document.InsertText (pos2, buffer.GetText (new TextRange (pos1, pos2)));
              editor.CaretModel.MoveToOffset (pos2 + (offset - pos1));
            }
            else
            {
              editor.Document.InsertText (pos2, "\r\n" + buffer.GetText (new TextRange (pos1, pos2)));
              editor.CaretModel.MoveToOffset (pos2 + 2 + (offset - pos1));
            }
          }
        }
      }
    }
  }
}
