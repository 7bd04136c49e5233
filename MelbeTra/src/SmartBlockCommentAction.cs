using JetBrains.MelbeTra.Actions;
using EnsureWritableResult = JetBrains.MelbeTra.Editor.EnsureWritableResult;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Tips;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Resources;
using Lexing = JetBrains.MelbeTra.Lexing;

namespace MelbeTra
{
  /// <summary>
  /// Action to comment/uncomment current selection (using block comments).
  /// </summary>
  public class SmartBlockCommentAction : JetBrains.MelbeTra.Actions.Action
  {
    public override string Description
    {
      get { return ResourcesMessages.GetActionSmartblockcomment(); }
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
      IEditor editor = (IEditor)invocationContext.GetData("editor");
      ActiveEditorTrackerManager activeEditorTrackerManager = ActiveEditorTrackerManager.GetInstance();
      Logger.Assert(editor != null && activeEditorTrackerManager.IsValidLanguageFile());
      Lexing.CachingLexer cachingLexer = activeEditorTrackerManager.CachingLexer;

      if (JetBrains.MelbeTra.Shell.Shell.Instance.DocumentManager.EnsureWritable(editor.Document) != EnsureWritableResult.SUCCESS)
        return;

      TipsManager.Instance.FeatureIsUsed("CommentUncomment");
      TextRange selection = editor.SelectionModel.GetSelection();
      CommandProcessor commandProcessor = CommandProcessor.Instance;
      try
      {
        commandProcessor.BeginCommand(Description);

        if (!cachingLexer.FindTokenAt (selection.StartOffset))
        {
          using (WriteLockCookie.Create())
          {
            editor.Document.InsertText(selection.StartOffset, "/**/");
            editor.CaretModel.MoveToOffset(selection.StartOffset + 2);
            return;
          }
        }
        
        short tokenType = cachingLexer.TokenType;

        if (selection.Length == 0)
        {
          if (tokenType == 4)
          {
            TipsManager.Instance.FeatureIsUsed("UncommentBlockComment");

            int start = cachingLexer.TokenStart;
            int end = cachingLexer.TokenEnd;
            IBuffer buffer = editor.Document.Buffer;
            int startLine = editor.Document.GetCoordsByOffset(start).Line;
            // The last character, end - 1, is used so the end line is the one holding the token's
            // closing characters rather than the line after it.
            int endLine = editor.Document.GetCoordsByOffset(end - 1).Line;
            int startLineStart = editor.Document.GetLineStartOffset(startLine);
            // A line's end is the next line's start, so the range includes its line break; the
            // last line ends at the text length. For example, a start line at 100 with the next
            // line at 112 gives the range [100, 112).
            int startLineEnd = startLine == editor.Document.GetLineCount() - 1 ? editor.Document.GetTextLength() : editor.Document.GetLineStartOffset(startLine + 1);
            int endLineStart = editor.Document.GetLineStartOffset(endLine);
            int endLineEnd = endLine == editor.Document.GetLineCount() - 1 ? editor.Document.GetTextLength() : editor.Document.GetLineStartOffset(endLine + 1);

            // check if only comment token on start / end lines
            bool start_only_spaces = true;
            for (int j = startLineStart; j < startLineEnd && start_only_spaces != false; j++)
            {
              if(j == start || j == start+1)
                continue;
              if (!char.IsWhiteSpace(buffer[j]))
                start_only_spaces = false;
            }

            bool end_only_spaces = true;
            for (int j = endLineStart; j < endLineEnd && end_only_spaces != false; j++)
            {
              if (j == end - 2 || j == end-1)
                continue;
              if (!char.IsWhiteSpace(buffer[j]))
                end_only_spaces = false;
            }

            using (WriteLockCookie.Create())
            {
              if (end <= buffer.Length && buffer[end - 1] == '/' && buffer[end - 2] == '*')
              {
                if (end_only_spaces)
                  editor.Document.DeleteText(new TextRange(endLineStart, endLineEnd));
                else
                  editor.Document.DeleteText(new TextRange(end - 2, end));
              }

              if (start_only_spaces)
              {
                editor.Document.DeleteText(new TextRange(startLineStart, startLineEnd));
                // start is never before startLineStart, so the caret lands on the offset where the
                // comment began.
                editor.CaretModel.MoveToOffset(System.Math.Max(startLineStart, start));
              }
              else
              {
                editor.Document.DeleteText(new TextRange(start, start+2));
                editor.CaretModel.MoveToOffset(System.Math.Max(selection.StartOffset-2, start));
              }
            }
          }
          else
          {
            // The empty pair goes at the token start when the caret sits there, otherwise after
            // the token; for token types 1 to 4 it goes exactly at the caret.
            int pos = selection.StartOffset == cachingLexer.TokenStart ? cachingLexer.TokenStart : cachingLexer.TokenEnd;
            if (tokenType == 1 ||
               tokenType == 2 ||
               tokenType == 3 ||
               tokenType == 4
               )
              pos = selection.StartOffset;
            using (WriteLockCookie.Create())
            {
              editor.Document.InsertText(pos, "/**/");
              editor.CaretModel.MoveToOffset(pos + 2);
            }
          }
          return;
        }
        
        // put the comment markers on lines of their own if selection consists of full lines
        if (CheckLineStart(editor, selection.StartOffset) && 
            CheckLineStart(editor, selection.EndOffset))
        {
          using (WriteLockCookie.Create())
          {
            editor.Document.InsertText (selection.EndOffset, "*/\r\n");
            editor.Document.InsertText (selection.StartOffset, "/*\r\n");
            editor.CaretModel.MoveToOffset(selection.EndOffset + 4);
          }
        }
        else
        {
          using (WriteLockCookie.Create())
          {
            // The end is inserted before the start so the offsets of the start stay valid.
            editor.Document.InsertText (selection.EndOffset, "*/");
            editor.Document.InsertText (selection.StartOffset, "/*");
            editor.CaretModel.MoveToOffset(selection.EndOffset + 2);
          }
        }
      }
      finally
      {
        commandProcessor.EndCommand();
      }
    }

    /// <summary>
    /// True when the offset lies at column 0 of its line.
    /// </summary>
    static bool CheckLineStart(IEditor editor, int offset)
    {
      return editor.Document.GetCoordsByOffset (offset).Column == 0;
    }
  }
}
