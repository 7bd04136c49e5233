/*
 * Toggles line comments on every line the selection touches, or on the caret line. Each line is
 * scanned past tokens of type 1; if every line then begins with a type 3 or type 2 token the lines
 * are uncommented, otherwise "//" is added at column 0 of each. Edits run from the last line to
 * the first inside one command, after which the selection is shifted to match, or the caret moves
 * down to the next line when nothing was selected.
 */
using JetBrains.MelbeTra.Actions;
using EnsureWritableResult = JetBrains.MelbeTra.Editor.EnsureWritableResult;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Tips;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Lexing;
using JetBrains.MelbeTra.Resources;

namespace MelbeTra
{
  /// <summary>
  /// Action to comment/uncomment current line or selection (using line comments)
  /// </summary>
  public class SmartLineCommentAction : JetBrains.MelbeTra.Actions.Action
  {
    public override string Description
    {
      get { return ResourcesMessages.GetActionSmartlinecomment(); }
    }

    public override bool IsAvailable(IDataContext context)
    {
      if (context.GetData ("editor") == null)
        return false;

      ActiveEditorTrackerManager activeEditorTrackerManager = ActiveEditorTrackerManager.GetInstance();
      return activeEditorTrackerManager.IsValidLanguageFile();
    }

    public override void Execute(IDataContext invocationContext)
    {
      IEditor editor = (IEditor) invocationContext.GetData ("editor");
      ActiveEditorTrackerManager activeEditorTrackerManager = ActiveEditorTrackerManager.GetInstance();
      Logger.Assert(editor != null && activeEditorTrackerManager.IsValidLanguageFile());
      CachingLexer cachingLexer = activeEditorTrackerManager.CachingLexer;

      if (JetBrains.MelbeTra.Shell.Shell.Instance.DocumentManager.EnsureWritable(editor.Document) != EnsureWritableResult.SUCCESS)
        return;

      TipsManager.Instance.FeatureIsUsed("CommentUncomment");
      TextRange selection = editor.SelectionModel.GetSelection();

      // get coords

      int firstLine = editor.Document.GetCoordsByOffset(selection.StartOffset).Line;
      int lastLine = selection.Length == 0 ? firstLine : editor.Document.GetCoordsByOffset(selection.EndOffset - 1).Line;
      int lineCount = lastLine - firstLine + 1;

      // determine if comment token exists on each line

      bool comment = true;

      // lineStarts is filled inside the FindTokenAt call. commentStarts holds -1 for type 2 lines,
      // which count as commented but have nothing removed. A failing line sets comment to false,
      // yet the loop continues so every lineStarts entry is filled for insertion.
      int[] lineStarts = new int[lineCount];
      int[] commentStarts = new int[lineCount];
      for (int i = firstLine; i <= lastLine; i++)
        if (cachingLexer.FindTokenAt(lineStarts[i - firstLine] = editor.Document.GetLineStartOffset (i)))
        {
          while (cachingLexer.TokenType == 1)
            cachingLexer.Advance();
          if (cachingLexer.TokenType == 3)
            commentStarts[i - firstLine] = cachingLexer.TokenStart;
          else if (cachingLexer.TokenType == 2)
            commentStarts[i - firstLine] = -1;
          else
            comment = false;
        }
        else
          comment = false;

      // take action

      using (WriteLockCookie.Create())
      {
        CommandProcessor commandProcessor = CommandProcessor.Instance;
        try
        {
          commandProcessor.BeginCommand(Description);
          // go backwards in order to not invalidate offsets
          for (int i = lastLine; i >= firstLine; i--)
            if (comment)
            {
              // remove comment token 
              if (commentStarts[i - firstLine] >= 0)
                editor.Document.DeleteText(new TextRange(commentStarts[i - firstLine], commentStarts[i - firstLine] + 2));
            }
            else
            {
              // "//" goes at the very start of the line, before any indentation.
              editor.Document.InsertText (lineStarts[i - firstLine], "//");
            }
        }
        finally
        {
          commandProcessor.EndCommand();
        }
      }

      // Selection adjustment: after uncommenting, a start past the first line's marker moves back
      // two and a start inside it snaps to its start; a start at 43 with the marker at 40 becomes
      // 41. The end always moves back two characters per line in the range. After commenting, the
      // start moves forward two unless it was at the line start, and the end moves forward two per
      // line.
      int firstLineStart = lineStarts[0];
      if (selection.Length > 0)
      {
        if (comment)
        {
          int newStart;
          if (selection.StartOffset <= commentStarts[0])
            newStart = selection.StartOffset;
          else if (selection.StartOffset >= commentStarts[0] + 2)
            newStart = selection.StartOffset - 2;
          else
            newStart = commentStarts[0];

          editor.SelectionModel.SelectText(new TextRange(newStart, selection.EndOffset - 2 * lineCount));
        }
        else
        {
          editor.SelectionModel.SelectText(new TextRange(selection.StartOffset + (selection.StartOffset == firstLineStart ? 0 : 2),
                                                         selection.EndOffset + 2 * lineCount));
        }
      }
      else
      {
        // With no selection the caret moves to the next line, at the column the caret had before
        // the edit, or to the end of the text on the last line.
        if (firstLine == editor.Document.GetLineCount() - 1)
          editor.CaretModel.MoveToOffset(editor.Document.GetTextLength());
        else
        {
          int lineStart = editor.Document.GetLineStartOffset(firstLine + 1);
          int newOffset = selection.StartOffset + lineStart - firstLineStart;
          // If the next line is shorter than that column, the offset would spill into the
          // following line, so it is clamped to the next line's end offset minus one.
          if (editor.Document.GetCoordsByOffset(newOffset).Line != firstLine + 1)
            newOffset = editor.Document.GetLineEndOffset(firstLine + 1) - 1;
          editor.CaretModel.MoveToOffset(newOffset);
        }
      }
    }
  }
}
