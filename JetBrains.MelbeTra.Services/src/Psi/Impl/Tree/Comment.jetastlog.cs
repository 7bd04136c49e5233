/*
 * Represents a comment token in the syntax tree, classifying it as multiline, documentation or
 * end-of-line and giving its text without delimiters.
 */
using System;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Psi.Impl.Tree{
  internal class Comment : LeafElement, Psi.ICommentNode {
    private const short MultilineCommentTokenType = 4;

    public Comment(short type, char[] buffer, int startOffset, int endOffset)
      : base(type, buffer, startOffset, endOffset) {
      // Every comment token must span at least one character.
      Logger.Assert(startOffset < endOffset);
    }
    
    public Lexing.TokenNodeType GetTokenType() {
      return (Lexing.TokenNodeType) type;
    }

    public override string ToString() {
      return "" + base.ToString() + "(type:" + Enum.Format(typeof(CommentType), CommentType, "G") +
        ",text:" + new string(Buffer, Offset, Length) + ")";
    }

    /// <summary>
    /// The token type alone marks multiline comments. Other comments are told apart by their text,
    /// so "/// x" is a doc comment and "// x" an end-of-line one.
    /// </summary>
    public CommentType CommentType {
      get {
        if (type == MultilineCommentTokenType)
          return Psi.CommentType.MULTILINE_COMMENT;

        if (GetText().StartsWith("///"))
          return Psi.CommentType.DOC_COMMENT;

        return Psi.CommentType.END_OF_LINE_COMMENT;
      }
    }

    public string CommentText {
      get {
        string text = GetText();
        switch(CommentType) {
        case CommentType.END_OF_LINE_COMMENT:
          return text.Substring(2);

        case CommentType.DOC_COMMENT:
          return text.Substring(3);

        case CommentType.MULTILINE_COMMENT:
          return text.Substring(2, text.Length - (text.EndsWith("*/") ? 4 : 2));

        default:
          return string.Empty;
        }
      }
    }
  }
}
